/*
 * Dialog with content text and one toggle. ActivateToggle shows or hides the toggle's object, and
 * SetToggle and GetToggle write and read isOn. Setting a different value raises onValueChanged,
 * and GetToggle still reads a hidden toggle.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalraVo.GDPRService
{
    public class ToggleDialog : BaseDialog
    {
        [Space]
        [SerializeField]
        private TextMeshProUGUI content;
        [SerializeField]
        private Toggle toggle;

        public void SetContent(string text)
        {
            content.text = text;
        }

        public void ActivateToggle(bool active)
        {
            toggle.gameObject.SetActive(active);
        }

        public void SetToggle(bool isOn)
        {
            toggle.isOn = isOn;
        }

        public bool GetToggle()
        {
            return toggle.isOn;
        }
    }
}
