/*
 * Byte-sized UI form identifiers; the dialog form is 1, while the other forms take 100 to 102.
 */
namespace App
{
    public enum UIFormId : byte
    {
        Undefined = 0,

        DialogForm = 1,

        MenuForm = 100,
        SettingForm = 101,
        AboutForm = 102,
    }
}
