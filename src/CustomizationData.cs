/*
 * A ScriptableObject asset, created from the Data menu, holding first-launch and tutorial flags,
 * skin and hat arrays, and two current indexes.
 */
using UnityEngine;

namespace VallaTra
{
    namespace Menu
    {
        namespace Customization
        {
            /// <summary>
            /// order = 2 sets where this entry sits in the Data create menu.
            /// </summary>
            [CreateAssetMenu(fileName = "Customization Data", menuName = "Data/Customization Data", order = 2)]
            public class CustomizationData : ScriptableObject
            {
                public bool firstLaunch;
                public bool showTutorial;
                public Skin[] skins;
                public Dress[] hats;
                public int skinCurrentIndex;
                public int hatCurrentIndex;
            }

        }
    }
}
