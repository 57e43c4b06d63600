/*
 * Extends the base dialog with a content text and a text input whose value GetData returns and
 * Clear empties.
 */
using TMPro;
using UnityEngine;

namespace DalraVo.GDPRService
{
    public class FormDialog : BaseDialog
    {
        [Space]
        [SerializeField]
        private TextMeshProUGUI content;
        [SerializeField]
        private TMP_InputField input;

        public void Clear()
        {
            input.text = string.Empty;
        }

        public string GetData()
        {
            return input.text;
        }

        public void SetContent(string text)
        {
            content.text = text;
        }
    }
}
