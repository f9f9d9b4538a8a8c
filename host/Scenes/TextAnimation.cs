// What the editor's animation clip of a floating text does: it plays from the start each time the text shows, and
// its event at the end calls UIBaseTextItem.OnFinished, which sends the text back to its pool.
using App.Scripts.Custom.Manager.Fight;
using UnityEngine;

namespace Host
{
    public class TextAnimation : MonoBehaviour
    {
        /// <summary>The clip's length in seconds, where its end event sits.</summary>
        public float Length = 1f;

        private float time;

        private void OnEnable()
        {
            time = 0f;
        }

        private void Update()
        {
            time += Time.deltaTime;
            if (time >= Length) GetComponent<UIBaseTextItem>().OnFinished();
        }
    }
}
