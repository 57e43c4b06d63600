/*
 * Dialog with one text area whose text SetContent replaces; the content field is set in the
 * inspector.
 */
using TMPro;
using UnityEngine;

namespace DalraVo.GDPRService
{
    public class SimpleDialog : BaseDialog
    {
        [Space]
        [SerializeField]
        private TextMeshProUGUI content;

        public void SetContent(string text)
        {
            content.text = text;
        }
    }
}
