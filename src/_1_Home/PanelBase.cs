using UnityEngine;

namespace App.Scripts.Custom._1_Home
{
    /// <summary>
    /// A Home panel: SetData fills it (once, by IsInit), Open and Close show and hide it.
    /// </summary>
    public class PanelBase : MonoBehaviour
    {
        protected bool IsInit;

        public virtual void SetData()
        {
        }

        public virtual void Open()
        {
            this.Show();
        }

        public virtual void Close()
        {
            this.Hide();
        }
    }
}
