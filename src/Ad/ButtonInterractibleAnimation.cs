/*
 * Plays a scale pulse on this object each time its Button becomes interactable, found by comparing
 * the button's interactable flag with the value saved the frame before.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Vallatra.Ad
{
    public class ButtonInterractibleAnimation : MonoBehaviour
    {
        Button button;
        bool lastFrameInterractible;

        void Start()
        {
            button = GetComponent<Button>();
        }

        void OnEnable()
        {
            if (button != null)
            {
                if(button.interactable)
                {
                    // Clearing the flag makes the next Update see a false-to-true change, so the
                    // pulse replays on re-enable; on the first enable Start has not run yet, so
                    // button is still null.
                    lastFrameInterractible = false;
                }
                
            }
        }

        void Update()
        {
            if (!lastFrameInterractible && button.interactable)
                StartAnimation();
            lastFrameInterractible = button.interactable;
        }

        void StartAnimation()
        {
           
            // Each step starts the next from its own OnComplete: up, down, up, down.
            transform
                .DOScale(1.2f, 0.3f)
                .OnComplete(()=>transform.DOScale(1f, 0.3f)
                .OnComplete(()=>transform.DOScale(1.2f, 0.3f)
                .OnComplete(()=>transform.DOScale(1f, 0.3f))));
        }
    }     
}
