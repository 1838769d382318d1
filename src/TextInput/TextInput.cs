/*
 * Queding copies the text of the InputField on this object into text, leaving text unchanged when
 * the input is empty or text is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TextInput
{
    public class TextInput : MonoBehaviour
    {
        InputField input;
        public Text text;
        // Use this for initialization
        void Start()
        {
            input = GetComponent<InputField>();
        }

        public void Queding()
        {
            if (input.text != string.Empty && text != null)
            {
                text.text = input.text;
            }
        }
    }
}
