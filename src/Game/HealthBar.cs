/*
 * Scales a bar's pivot along X to the parent animal's health fraction on each HealthChanged event.
 * The bar turns toward the main camera each frame, but only while Unity reports a renderer on this
 * object as visible.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class HealthBar : MonoBehaviour
    {
        [SerializeField]
        private Transform pivotTransform;

        private AnimalBotBase animal;
        private bool lookOnCamera;
        private Transform mainCameraTr;

        private void Start()
        {
            // Needs an AnimalBotBase on the direct parent; the handler added here is removed in
            // OnDestroy.
            animal = transform.parent.gameObject.GetComponent<AnimalBotBase>();
            animal.HealthChanged += Animal_HealthChanged;
            mainCameraTr = Camera.main.transform;
        }

        private void Animal_HealthChanged()
        {
            // Clamp01 keeps the X scale between 0 and 1 even if health drops below zero or exceeds
            // the maximum.
            pivotTransform.localScale = new Vector3(Mathf.Clamp01(animal.CurrHealth / animal.MaxHealth), 1, 1);
        }

        private void OnDestroy()
        {
            animal.HealthChanged -= Animal_HealthChanged;
        }

        // Update is called once per frame
        void Update()
        {
            if(lookOnCamera)
            {
                transform.LookAt(mainCameraTr);
            }
        }

        private void OnBecameVisible()
        {
            lookOnCamera = true;
        }

        private void OnBecameInvisible()
        {
            lookOnCamera = false;
        }
    }
}
