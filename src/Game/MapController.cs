/*
 * Manages the full-screen map. On start it sizes the map UI, places the minimap by device model,
 * finds the Player-tagged object and hides the map. Opening enables the render camera, pauses
 * GameTimeController, scrolls the content to the player's point and scales the panel in; one frame
 * later it gives every MapObjectRotation a fixed rotation. Closing hides the map, disables the
 * camera and resumes time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

namespace VallaTra.Game
{
    public class MapController : MonoBehaviour
    {
        [SerializeField] private Camera renderCamera;

        [Header("Open-Close refs")]
        [SerializeField] private GameObject mapGameobject;
        [SerializeField] private RectTransform mapRect;
        [SerializeField] private Button openButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private GameTimeController time;

        [SerializeField] private RectTransform content;
        [SerializeField] private RectTransform skrollView;

        Transform player;

        private void Start()
        {
            Debug.Log("====>UI适配");
            RectTransform MapWindow = transform.Find("MapBack/MapWindow") as RectTransform;
            RectTransform scrollView = transform.Find("MapBack/MapWindow/Scroll View") as RectTransform;
            // These window and scroll view sizes are fixed in code and override the layout values
            // every time Start runs.
            MapWindow.sizeDelta = new Vector2(1525f, 800f);
            scrollView.sizeDelta = new Vector2(700f, 700f);
            if (GameObject.Find("MiniMap"))
            {
                Debug.Log("====>小地图位置修改");
                // One device model string gets its own minimap offset; every other device uses
                // (-45, -80).
                if (SystemInfo.deviceModel.Contains("OPPO PCRM00")) {
                    Debug.Log("====>OPPO PCRM00");
                    RectTransform MiniMap = GameObject.Find("MiniMap").transform as RectTransform;
                    MiniMap.anchoredPosition = new Vector2(-200f, -80f);
                }
                else
                {
                    RectTransform MiniMap = GameObject.Find("MiniMap").transform as RectTransform;
                    MiniMap.anchoredPosition = new Vector2(-45f, -80f);
                }
            }
            
            // An object tagged Player has to exist when Start runs.
            player = GameObject.FindGameObjectWithTag("Player").transform;

            EnableMap(false);

            openButton.onClick.AddListener(() =>
            {
                Debug.Log("====>地图按钮");
                // When the stored GAMETYPE and PHONE preferences match, static Java methods are
                // called through AndroidJavaClass before the map opens. Each using block disposes
                // its class handle.
                if(PlayerPrefs.GetString("GAMETYPE") == "AD" && PlayerPrefs.GetString("PHONE") != "233")
                {
                    string type = "native";
                    if(PlayerPrefs.GetString("PHONE") == "OPPO"){
                        type = "native";
                    }
                    if(PlayerPrefs.GetString("PHONE") == "VIVO"){
                        type = "interstitial";
                    }
                    using (AndroidJavaClass adClass = new AndroidJavaClass("edu.Ka"))
                    {
                        adClass.CallStatic("showKds", type, 9);
                        adClass.CallStatic("showKds", "banner", 2);
                    }

                    using (AndroidJavaClass iconClass = new AndroidJavaClass("edu.vivo.Comm"))
                    {
                        iconClass.CallStatic("showIcon", 3, 1500,0);
                    }
                }
                
                EnableMap(true);
                time.Pause();
                AlignMapWithPlayerPosition(renderCamera, player, content);
                StartCoroutine(FindAllMapBotImagesAndAlign());
                mapRect.localScale = Vector3.zero;
                // The panel grows from zero to full size over 0.5 s. SetUpdate(true) makes the
                // tween ignore Time.timeScale, so it still plays if the pause stops scaled time.
                mapRect.DOScale(1, 0.5f).SetUpdate(true);
            });

            closeButton.onClick.AddListener(() =>
            {
                EnableMap(false);
                time.Resume();
            });
        }

        private System.Collections.IEnumerator FindAllMapBotImagesAndAlign()
        {
            // Waiting one frame makes LookOn run after the frame in which the map was opened.
            yield return null;

            MapObjectRotation[] mapObjectRotation = FindObjectsOfType<MapObjectRotation>();
            // If the pause sets Time.timeScale to zero, the markers keep this rotation, because
            // MapObjectRotation follows the player only while timeScale is above zero.
            var rotation = Quaternion.Euler(-90,-180,0);
            for (int i = 0; i < mapObjectRotation.Length; i++)
            {
                mapObjectRotation[i].LookOn(rotation);
            }
        }

        private void AlignMapWithPlayerPosition(Camera renderCamera, Transform player, RectTransform content)
        {
            var viewpointForPlayer = renderCamera.WorldToScreenPoint(player.position);

            var resW = renderCamera.pixelWidth;  
            var resH = renderCamera.pixelHeight;

            // The x value is negated and y is flipped with 1 - y/resH. Example: a 1000x800 camera
            // with the player at screen (250, 200) gives -0.25 and 0.75. A 2000x1600 content then
            // gives -500 and 1200, and a 700x700 view gives anchoredPosition (-150, 850).
            var normalizedX = -viewpointForPlayer.x / resW;
            var normalizedY = 1 - viewpointForPlayer.y / resH;

            var movementX = normalizedX * content.rect.width;
            var movementY = normalizedY * content.rect.height;

            var offsetY = movementY - skrollView.rect.height / 2;
            var offsetX = movementX + skrollView.rect.width / 2;

            content.anchoredPosition = new Vector2(offsetX, offsetY);

        }

        private void EnableMap(bool enable)
        {
            // The render camera runs only while the map is shown.
            mapGameobject.SetActive(enable);
            renderCamera.enabled = enable;
        }
    }
}
