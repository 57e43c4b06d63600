/*
 * Drives a modal dialog panel with up to three action buttons, a close button, texts and an
 * optional block object. Awake hides the panel and wires Hide to the buttons; callers then set
 * texts, enable buttons and add listeners before calling Show. Hide clears the listeners added in
 * code on the close button, and on the action buttons while autoHide is on, putting back only
 * Hide, so listeners added through the AddOn methods last for one showing. The isShown, autoHide
 * and autoBlock flags keep the block object in step with the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Event = UnityEngine.Event;

namespace DalraVo.GDPRService
{
    public class BaseDialog : MonoBehaviour
    {
        /// <summary>
        /// Taken from this object in Awake, so Show and Hide toggle this same object.
        /// </summary>
        private RectTransform panel;

        [SerializeField]
        protected ScrollRect scrollRect;

        [Header("Buttons")]
        [SerializeField]
        private Button positiveButton;
        [SerializeField]
        private Button negativeButton;
        [SerializeField]
        private Button neutralButton;
        [SerializeField]
        private Button closeButton;

        [Header("Texts")]
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI positiveTitle;
        [SerializeField]
        private TextMeshProUGUI negativeTitle;
        [SerializeField]
        private TextMeshProUGUI neutralTitle;

        [Space]
        public GameObject block;

        private bool cancelable = false;
        /// <summary>
        /// Tracks visibility so SetAutoBlock can show the block only while the dialog is up.
        /// </summary>
        private bool isShown = false;
        /// <summary>
        /// Read in Awake to decide whether the action buttons close the dialog; later changes must
        /// go through SetAutoHide so the listeners follow.
        /// </summary>
        private bool autoHide = true;
        private bool autoBlock = true;

        private void Awake()
        {
            panel = gameObject.GetComponent<RectTransform>();
            // The negative button starts hidden and is hidden again on every Hide, so
            // ActivateNegativeButton(true) is needed before each Show that wants it.
            negativeButton.gameObject.SetActive(false);
            panel.gameObject.SetActive(false);
            
            if (positiveButton != null && autoHide)
                positiveButton.onClick.AddListener(Hide);
            if (negativeButton != null && autoHide)
                negativeButton.onClick.AddListener(Hide);
            if (neutralButton != null && autoHide)
                neutralButton.onClick.AddListener(Hide);

            if(closeButton != null)
                closeButton.onClick.AddListener(Hide);
        }

        private void Update()
        {
            // Closing by clicking outside applies only after SetCancelable(true).
            if (!cancelable) return;
            
            // on mouse click
            if (Input.GetMouseButton(0)
                && panel.gameObject.activeSelf
                && !RectTransformUtility.RectangleContainsScreenPoint(panel, Input.mousePosition))
            {
                Hide();
            }
        }

        public void SetCancelable(bool cancelable)
        {
            this.cancelable = cancelable;
        }

        public void SetAutoHide(bool autoHide)
        {
            // Returning early when nothing changes keeps Hide from being added twice, which would
            // make it run twice per click.
            if (this.autoHide == autoHide) return;
            
            if (autoHide)
            {
                this.autoHide = true;

                positiveButton.onClick.AddListener(Hide);
                negativeButton.onClick.AddListener(Hide);
                neutralButton.onClick.AddListener(Hide);
            }
            else
            {
                this.autoHide = false;
                
                positiveButton.onClick.RemoveListener(Hide);
                negativeButton.onClick.RemoveListener(Hide);
                neutralButton.onClick.RemoveListener(Hide);
            }
        }

        public void SetAutoBlock(bool state)
        {
            if (state)
            {
                autoBlock = true;
                // Turning auto-blocking on shows the block now only if the dialog is already
                // shown; otherwise Show does it later.
                if(isShown && block != null)
                    block.gameObject.SetActive(true);
            }
            else
            {
                autoBlock = false;
                if(block != null)
                    block.gameObject.SetActive(false);
            }
        }

        public void SetPositiveTitle(string text)
        {
            if (positiveTitle != null)
                positiveTitle.text = text;
        }

        public void SetNegativeTitle(string text)
        {
            if (negativeTitle != null)
                negativeTitle.text = text;
        }

        public void SetNeutralTitle(string text)
        {
            if (neutralTitle != null)
                neutralTitle.text = text;
        }

        public void SetTitle(string text)
        {
            title.text = text;
        }

        public void ActivateNegativeButton(bool active)
        {
            if (negativeButton != null)
                negativeButton.gameObject.SetActive(active);
        }

        public void ActivateNeutralButton(bool active)
        {
            if (neutralButton != null)
                neutralButton.gameObject.SetActive(active);
        }

        public void AddOnPositiveListener(UnityEngine.Events.UnityAction listener)
        {
            if (positiveButton != null)
                positiveButton.onClick.AddListener(listener);
        }

        public void AddOnNegativeListener(UnityEngine.Events.UnityAction listener)
        {
            if (negativeButton != null)
                negativeButton.onClick.AddListener(listener);
        }

        public void AddOnNeutralListener(UnityEngine.Events.UnityAction listener)
        {
            if (neutralButton != null)
                neutralButton.onClick.AddListener(listener);
        }
        
        public void AddOnCloseListener(UnityEngine.Events.UnityAction listener)
        {
            if (closeButton != null)
                closeButton.onClick.AddListener(listener);
        }

        public void Show()
        {
            panel.gameObject.SetActive(true);

            if (scrollRect != null)
            {
                // 1 is the top of the vertical range, so each showing starts scrolled to the top.
                scrollRect.verticalNormalizedPosition = 1f;
            }

            isShown = true;

            if (autoBlock && block != null)
                block.gameObject.SetActive(true);
        }

        public void Hide()
        {
            negativeButton.gameObject.SetActive(false);
            panel.gameObject.SetActive(false);
            isShown = false;

            // Only with autoHide on are the action buttons reset to just Hide; with it off their
            // added listeners stay across showings.
            if (positiveButton != null && autoHide)
            {
                positiveButton.onClick.RemoveAllListeners();
                positiveButton.onClick.AddListener(Hide);
            }
                
            if (negativeButton != null && autoHide)
            {
                negativeButton.onClick.RemoveAllListeners();
                negativeButton.onClick.AddListener(Hide);
            }
                
            if (neutralButton != null && autoHide)
            {
                neutralButton.onClick.RemoveAllListeners();
                neutralButton.onClick.AddListener(Hide);
            }

            if (closeButton != null)
            {
                // The close button is always reset, matching Awake, which wires Hide to it
                // regardless of autoHide.
                closeButton.onClick.RemoveAllListeners();
                closeButton.onClick.AddListener(Hide);
            }
                
            // The block is hidden here even when autoBlock is off.
            if (block != null)
                block.gameObject.SetActive(false);
        }
    }
}
