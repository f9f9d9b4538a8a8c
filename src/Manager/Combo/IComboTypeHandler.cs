/*
 * AddCombo takes the combo count and returns a float iterator that is consumed step by step.
 */
using System.Collections.Generic;

namespace App.Scripts.Custom.Manager.Combo
{
    public interface IComboTypeHandler
    {
        IEnumerator<float> AddCombo(int combo);
    }
}
