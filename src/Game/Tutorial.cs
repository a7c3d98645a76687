/*
 * Runs step-by-step tutorials as coroutines. Each step is a TutorialStep that shows a paused
 * GameMessage and highlights UI, and EndStep undoes it before the next step starts. The main
 * sequence waits in turn for joystick movement, a Fire1 press, a Jump press, next-step clicks, and
 * the family open and close buttons; the sequence over tutorialWebSteps waits only for clicks.
 * Button listeners only set the shared clicked flag, which is cleared before each wait. Both
 * sequences finish by turning off showTutorial and saving the game data.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;


namespace VallaTra.Game
{
    public class Tutorial : MonoBehaviour
    {
        public GameMessage message;
        public Transform joystickDragGesture;
        public Button nextStepButton;
        public Button nextStepButton2;
        public Button familyButton;
        public Button familyCloseButton;
        public TutorialStep[] tutorialSteps;
        public TutorialStep[] tutorialWebSteps;

        /// <summary>
        /// Index of the running step in whichever array the active coroutine walks; each EndStep
        /// call uses the same index as the StartStep before it.
        /// </summary>
        private int stepNum;
        /// <summary>
        /// Set by button listeners and reset before each wait; WaitUntil polls it once per frame.
        /// </summary>
        private bool clicked;

        private void Start()
        {
            var customizationData = Utils.Singleton<Data.GameData>.Instance.customiztionData;

            // Auto-start is skipped on first launch or once the tutorial has been marked done;
            // StartTutorial can still be called directly.
            if (customizationData.firstLaunch || !customizationData.showTutorial)
            {
                return;
            }

            StartTutorial();
        }

        public void StartTutorial()
        {
            StartCoroutine(StartTutorial(1));
        }

        /// <summary>
        /// Walks tutorialWebSteps through eleven steps, indices 0 to 10, each ended by a next-step
        /// click followed by a 0.1 second wait. The array therefore needs at least eleven entries,
        /// or indexing throws.
        /// </summary>
        private System.Collections.IEnumerator StartWEBtutorial(float delay)
        {
            yield return new WaitForSeconds(1);

            clicked = false;
            stepNum = 0;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();


            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();


            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();


            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();


            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();


            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();


            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();


            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();
            stepNum++;

            tutorialWebSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();



            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.1f);
            tutorialWebSteps[stepNum].EndStep();

            // Clearing the flag and saving stops Start from running the tutorial on later
            // launches.
            Utils.Singleton<Data.GameData>.Instance.customiztionData.showTutorial = false;
            Utils.Singleton<Data.GameData>.Instance.saveData.Save();
        }


        /// <summary>
        /// Walks tutorialSteps through twelve steps, indices 0 to 11, so the array needs at least
        /// twelve entries.
        /// </summary>
        private System.Collections.IEnumerator StartTutorial(float delay)
        {
            yield return new WaitForSeconds(1);
          

            stepNum = 0;
            clicked = false;

            tutorialSteps[stepNum].StartStep(message);

            // Sums the distance the drag gesture moves each frame rather than its net offset, so
            // back-and-forth motion counts; e.g. 5 units per frame for five frames reaches 25 and
            // ends the step.
            float distanceThreshhold = 25;
            float distance = 0;
            Vector3 prevPosition = joystickDragGesture.position;
            Vector3 currentPosition = joystickDragGesture.position;

            while (distance < distanceThreshhold)
            {
                currentPosition = joystickDragGesture.position;
                distance += Vector3.Distance(currentPosition, prevPosition);
                prevPosition = currentPosition;
                yield return null;
            }

            yield return new WaitForSeconds(1);

            tutorialSteps[stepNum].EndStep();
            stepNum++;

            tutorialSteps[stepNum].StartStep(message);

            // GetButtonDown is true only on the frame of the press, so it is polled once per
            // frame.
            while (!CrossPlatformInputManager.GetButtonDown("Fire1"))
            {
                yield return null;
            }

            yield return new WaitForSeconds(1);

            tutorialSteps[stepNum].EndStep();
            stepNum++;

            tutorialSteps[stepNum].StartStep(message);

            while (!CrossPlatformInputManager.GetButtonDown("Jump"))
            {
                yield return null;
            }

            yield return new WaitForSeconds(1);

            tutorialSteps[stepNum].EndStep();
            stepNum++;

            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.3f);
            tutorialSteps[stepNum].EndStep();
            stepNum++;

            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.3f);
            tutorialSteps[stepNum].EndStep();
            stepNum++;


            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.3f);
            tutorialSteps[stepNum].EndStep();
            stepNum++;


            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            // From here until ConfigureButtons is called again, the next-step buttons no longer
            // set clicked, so only the family button can advance this step.
            RemoveListenersFromButtons();
            familyButton.onClick.AddListener(ClickedListener);

            // No extra wait follows this click before the next step starts.
            yield return new WaitUntil(() => clicked == true);
            tutorialSteps[stepNum].EndStep();
            stepNum++;

            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            // The family button stops advancing the tutorial; only the family close button ends
            // this step.
            familyButton.onClick.RemoveListener(ClickedListener);
            familyCloseButton.onClick.AddListener(ClickedListener);


            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.3f);
            tutorialSteps[stepNum].EndStep();
            stepNum++;

            tutorialSteps[stepNum].StartStep(message);
            // Removing the listener here keeps later family closes from setting clicked during the
            // following steps.
            familyCloseButton.onClick.RemoveListener(ClickedListener);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.3f);
            tutorialSteps[stepNum].EndStep();
            stepNum++;

            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.3f);
            tutorialSteps[stepNum].EndStep();
            stepNum++;


            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.3f);
            tutorialSteps[stepNum].EndStep();
            stepNum++;

            tutorialSteps[stepNum].StartStep(message);
            clicked = false;
            ConfigureButtons();

            yield return new WaitUntil(() => clicked == true);
            yield return new WaitForSeconds(0.3f);

            tutorialSteps[stepNum].EndStep();

            // This is reached only after the last step ends; if the coroutine is stopped earlier,
            // showTutorial stays set and Start runs the tutorial again.
            Utils.Singleton<Data.GameData>.Instance.customiztionData.showTutorial = false;
            Utils.Singleton<Data.GameData>.Instance.saveData.Save();
        }

        /// <summary>
        /// Shared by the family and family close buttons, so their clicks feed the same flag that
        /// the coroutines wait on.
        /// </summary>
        private void ClickedListener()
        {
            clicked = true;
        }

        /// <summary>
        /// Clears all runtime listeners on both next-step buttons, not only the ones
        /// ConfigureButtons added.
        /// </summary>
        private void RemoveListenersFromButtons()
        {
            nextStepButton.onClick.RemoveAllListeners();
            nextStepButton2.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Either next-step button ends the current wait by setting clicked.
        /// </summary>
        private void ConfigureButtons()
        {
            nextStepButton.onClick.AddListener(() =>
           {
               clicked = true;
           });

            nextStepButton2.onClick.AddListener(() =>
            {
                clicked = true;
            });
        }
    }

    /// <summary>
    /// A step set up in the inspector: localization keys, elements to show and hide, an optional UI
    /// element lifted into the message, and an optional pulsing highlight.
    /// </summary>
    [System.Serializable]
    public class TutorialStep
    {
        public string shortLocalizationMessage;
        public string localizationMessage;
        public GameObject[] setActiveElements;
        public GameObject[] setInActiveElements;

        [Space]
        public RectTransform objOnFirstPlane;
        public bool clickable;

        [Space]
        public bool timeIndependent;
        public RectTransform scaleObj;

        /// <summary>
        /// Set by StartStep when objOnFirstPlane is assigned and read by EndStep, so EndStep must
        /// follow StartStep on the same instance.
        /// </summary>
        private ChangeParent changedObj;
        /// <summary>
        /// Kept so that ForceInvokeButtons acts on the message given to the last StartStep.
        /// </summary>
        private GameMessage message;

        [Space]
        public bool changeShortMessagePos = false;
        public float shortMessageHeight;

        public void StartStep(GameMessage message)
        {
            this.message = message;

            if (scaleObj != null)
            {
                Twining(scaleObj);
            }

            for (int i = 0; i < setActiveElements.Length; i++)
            {
                setActiveElements[i].SetActive(true);
            }

            for (int i = 0; i < setInActiveElements.Length; i++)
            {
                setInActiveElements[i].SetActive(false);
            }

            // The element is moved under the message before the message is shown and time paused.
            if (objOnFirstPlane != null)
            {
                TeleportOnFirstPlane(objOnFirstPlane, message, clickable);
            }

            message.ShowWithPause(localizationMessage, shortLocalizationMessage);

            // The short text position is set after ShowWithPause and is not restored by EndStep,
            // so it stays for later steps unless they set it again.
            if (changeShortMessagePos)
            {
                message.ChangeShortMessagePosition(shortMessageHeight);
            }
        }

        /// <summary>
        /// Rewires the close buttons to the close logic and clicks one, which hides the message and
        /// resumes time a frame later.
        /// </summary>
        public void ForceInvokeButtons()
        {
            message.SetupButtons();
            message.InvokeCloseButton();
        }

        public void EndStep()
        {
            if (objOnFirstPlane != null)
            {
                // A step that made the element unclickable gives each image back its original
                // raycast setting.
                if (!clickable)
                {
                    changedObj.MakeClickable(true);
                }

                // Restores the recorded parent and sibling index, so the element returns to its
                // place in the layout and draw order.
                objOnFirstPlane.SetParent(changedObj.parent);
                objOnFirstPlane.SetSiblingIndex(changedObj.indexInParent);
            }
        }

        private void TeleportOnFirstPlane(RectTransform objOnFirstPlane, GameMessage message, bool clickable)
        {
            // The parent and index are recorded before the move so that EndStep can put the
            // element back.
            changedObj = new ChangeParent(objOnFirstPlane, clickable);
            objOnFirstPlane.SetParent(message.transform);
            // Index 1 places the element right after the message's first child; in Unity UI, later
            // siblings draw over earlier ones.
            objOnFirstPlane.SetSiblingIndex(1);
        }

        private void Twining(RectTransform scaleObj)
        {
            scaleObj.gameObject.SetActive(true);
            // Each axis scales to 1.1 over one second and restarts for five loops with an elastic
            // ease.
            var tweenParams = new DG.Tweening.TweenParams().SetLoops(5).SetEase(DG.Tweening.Ease.OutElastic);

            if (timeIndependent)
            {
                // SetUpdate(true) makes the tween ignore Time.timeScale, so it keeps playing even
                // when the time scale is zero.
                tweenParams.SetUpdate(true);
            }

            scaleObj.DOScaleX(1.1f, 1f).SetAs(tweenParams);
            scaleObj.DOScaleY(1.1f, 1f).SetAs(tweenParams);
        }

        /// <summary>
        /// Snapshot of an element's original parent, its sibling index and the raycast flags of its
        /// child images, taken before the element is moved.
        /// </summary>
        public class ChangeParent
        {
            public Transform parent;
            public int indexInParent;
            private ImageState[] imageStates;

            public ChangeParent(RectTransform obj, bool clickable)
            {
                parent = obj.parent;
                indexInParent = obj.GetSiblingIndex();
                var images = obj.GetComponentsInChildren<Image>();
                imageStates = new ImageState[images.Length];

                for (int i = 0; i < images.Length; i++)
                {
                    // Stores each image's current raycastTarget so that MakeClickable(true)
                    // restores exactly that value instead of simply turning it on.
                    imageStates[i] = new ImageState(images[i], images[i].raycastTarget);
                }

                MakeClickable(clickable);
            }

            public void MakeClickable(bool clickable)
            {
                // True restores the saved flags, so an image saved as false stays false; false
                // turns raycasts off on every child image so they no longer receive clicks.
                if (clickable)
                {
                    for (int i = 0; i < imageStates.Length; i++)
                    {
                        imageStates[i].image.raycastTarget = imageStates[i].raycastTarget;
                    }
                }
                else
                {
                    for (int i = 0; i < imageStates.Length; i++)
                    {
                        imageStates[i].image.raycastTarget = false;
                    }
                }
            }
        }

        /// <summary>
        /// Pairs an image with its raycastTarget value at snapshot time.
        /// </summary>
        public class ImageState
        {
            public bool raycastTarget;
            public Image image;

            public ImageState(Image image, bool raycastTarget)
            {
                this.image = image;
                this.raycastTarget = raycastTarget;
            }
        }
    }

}
