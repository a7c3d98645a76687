/*
 * Shows the loading screen and loads a scene asynchronously by name. Every frame it copies the
 * operation's progress into the progress image's fill amount, and the coroutine ends once isDone
 * is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace VallaTra.Data.Levels
{
    public class SceneLoader : MonoBehaviour
    {
        [Header("Loading refs")]
        [SerializeField]
        private GameObject loading;
        [SerializeField]
        private Image loadingProgress;
        [SerializeField]
        private Image image;

        private AsyncOperation asyncLevelLoad;
        public void Load(string sceneName)
        {
            loading.SetActive(true);
            // The default single load mode replaces the currently loaded scenes when loading
            // finishes.
            asyncLevelLoad = SceneManager.LoadSceneAsync(sceneName);
            StartCoroutine(LoadingProcess(asyncLevelLoad));
        }

        IEnumerator LoadingProcess(AsyncOperation asyncLevelLoad)
        {
            while (!asyncLevelLoad.isDone)
            {
                loadingProgress.fillAmount = asyncLevelLoad.progress;
                yield return null;
            }
        }
    }
}
