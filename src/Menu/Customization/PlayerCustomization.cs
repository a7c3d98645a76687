/*
 * Applies the selected skin texture to the player's mesh. It then snapshots the player into a 170
 * by 170 texture shown as the menu avatar.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Customization
{
    public class PlayerCustomization : MonoBehaviour
    {
        [SerializeField] RawImage avatar;
        [SerializeField] Camera cameraAvatar;
        [SerializeField] SkinnedMeshRenderer playerSkinnedMeshRenderer;

        private CustomizationData data;

        [HideInInspector] public Texture2D playerTexture;

        void Awake()
        {
            data = Utils.Singleton<Data.GameData>.Instance.customiztionData;
            Debug.Log("====>UI适配");
            var icon = transform.Find("CustomizationMenu/Container/Rotate Piggy").transform as RectTransform;
            // Moves the Rotate Piggy element under CustomizationMenu/Container to a fixed local
            // position.
            icon.localPosition = new Vector2(95,  -310);
        }
        void Start()
        {
            SetCustomization();
        }

        public void SetCustomization()
        {
            // Renderer.material gives this renderer its own material instance, so the texture
            // change does not touch the shared material.
            ApplySkin(data.skins, data.skinCurrentIndex, playerSkinnedMeshRenderer.material);
            StartCoroutine(SetupAvatar(cameraAvatar));
        }

        private IEnumerator SetupAvatar(Camera camera)
        {
            // Rendering waits one frame after the call.
            yield return null;

            int width = 170;
            int height = 170;

            camera.enabled = true;
            var renderTexture = new RenderTexture(width, height, 24);
            camera.targetTexture = renderTexture;
            playerTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);

            // The camera draws once into the render texture, which is then made active so
            // ReadPixels copies it into playerTexture; Apply uploads the copied pixels before the
            // texture is assigned.
            camera.Render();
            RenderTexture.active = renderTexture;
            playerTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(renderTexture);
            camera.enabled = false;
            playerTexture.Apply();
            avatar.texture = playerTexture;
        }

        private void ApplySkin(Skin[] skins, int skinCurrentIndex, Material playerSkinMaterial)
        {
            // skinCurrentIndex must be a valid index into skins.
            playerSkinMaterial.SetTexture("_MainTex", skins[skinCurrentIndex].playerSkin);
        }
    }
}
