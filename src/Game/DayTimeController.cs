/*
 * Exposes a sky material, a light, and a water renderer with day and night water materials to the
 * inspector.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class DayTimeController : MonoBehaviour
    {
        public Material nightSky;
    
        public new Light light;
        public MeshRenderer water;
        public Material dayWater;
        public Material nightWater;

        private void Start()
        {
        }
    }
}
