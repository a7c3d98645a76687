/*
 * On start, assigns the inspector array as per-layer cull distances to the Camera on this object.
 */
using UnityEngine;

namespace VallaTra.Utils
{
    public class CameraCullDistances : MonoBehaviour
    {
        [SerializeField] private float[] distances;

        private void Start()
        {
            GetComponent<Camera>().layerCullDistances = distances;
        }

    }

}
