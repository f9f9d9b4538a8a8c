/*
 * Drives I2 Localization: translating keys, switching between the two supported languages, and
 * merging extra translations fetched as CSV from a URL. The language enum carries I2's language
 * names, which ChangeLanguage sends to I2 and GetCurrentLanguage maps back. LoadURL starts a
 * request tagged with this component, and the event handler imports the response into I2's first
 * source under Category and refreshes all localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Utility;
using GameFramework.Event;
using I2.Loc;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace App.Scripts.Custom.Manager.Localization
{
    //I2本地化语言
    public enum I2Language
    {
        //英语
        [EnumEntity("English")]
        English = 0,

        //简体中文
        [EnumEntity("Chinese (Simplified)")]
        ChineseSimplified = 1
    }

    public class I2LocalizationComponent : GFC
    {
        /// <summary>
        /// Maps each enum value, by its int, to its attribute entry, whose Description is the I2
        /// language name.
        /// </summary>
        private static readonly Dictionary<int, EnumEntity> LanguageMap = EnumHelper.EnumToDictionary<I2Language>();
        public I2Language I2Language;
        public string URL;
        public string Category;

        protected override void Start()
        {
            base.Start();
            // Every successful web request reaches Handler, which parses as CSV only the ones
            // started by LoadURL.
            GameRoot.Event.Subscribe(WebRequestSuccessEventArgs.EventId, Handler);
        }

        public string Localize(string key)
        {
            return key.Localized();
        }

        /// <summary>
        /// Translates the key and fills its placeholders; on a format error it returns an error
        /// line with the key, the arguments and the exception instead of throwing.
        /// </summary>
        public string Localize(string key, params object[] parameter)
        {
            LocalizedString localizedString = key;
            try
            {
                return GameFramework.Utility.Text.Format((string)localizedString, parameter);
            }
            catch (Exception e)
            {
                string errorMsg = GameFramework.Utility.Text.Format("<Error>{0},{1}", key, parameter);
                if (parameter != null)
                {
                    errorMsg = parameter.Aggregate(errorMsg, (current, arg) => current + "," + arg);
                }

                errorMsg = errorMsg + "," + e;
                return errorMsg;
            }
        }

        public void ChangeLanguage(I2Language language)
        {
            // An enum value missing from the map makes the lookup throw KeyNotFoundException.
            LocalizationManager.CurrentLanguage = LanguageMap[(int)language].Description;
            I2Language = language;
        }

        public I2Language GetCurrentLanguage()
        {
            // Any language name other than the two known ones is reported as English.
            switch (LocalizationManager.CurrentLanguage)
            {
                case "English":
                    return I2Language.English;
                case "Chinese (Simplified)":
                    return I2Language.ChineseSimplified;
                default:
                    return I2Language.English;
            }
        }

        public void LoadURL()
        {
            GameRoot.WebRequest.AddWebRequest(URL, this);
        }

        //通过替换字符串验证是否某个key为空 针对有前缀的key
        public void Test()
        {
            (Category + "/test.name1").Localized();
            (Category + "/test.name2").Localized();
            (Category + "/test.name3").Localized();
        }

        private void Handler(object sender, GameEventArgs e)
        {
            // Responses for other requesters are ignored by matching the request's user data to
            // this instance.
            if (e is WebRequestSuccessEventArgs ne && ReferenceEquals(ne.UserData, this))
            {
                //CSV格式
                byte[] bytes = ne.GetWebResponseBytes();
                string str = System.Text.Encoding.UTF8.GetString(bytes);

                UseLocalizationCSV(str);
            }
        }

        /// <summary>
        /// 使用CSV进行本地化
        /// </summary>
        /// <param name="CSVstring"></param>
        private void UseLocalizationCSV(string CSVstring)
        {
            // Merge mode combines the CSV with the existing terms instead of replacing them;
            // LocalizeAll then refreshes text already shown.
            LocalizationManager.Sources[0].Import_CSV(Category, CSVstring, eSpreadsheetUpdateMode.Merge, ',');
            LocalizationManager.LocalizeAll(false);
        }
    }
}
