using UnityGameFramework.Runtime;

namespace App.Scripts.Custom
{
    /// <summary>
    /// Base of the game's components on the GameRoot object. GameRoot calls OnPreloadComplete once
    /// the data tables and the config are loaded.
    /// </summary>
    public abstract class GFC : GameFrameworkComponent
    {
        protected virtual void Start()
        {
        }

        protected virtual void OnPreloadComplete()
        {
        }

        internal void PreloadComplete()
        {
            OnPreloadComplete();
        }
    }
}
