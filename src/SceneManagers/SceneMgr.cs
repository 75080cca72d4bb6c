/*
 * Loads the GameMain, Menu, Title or Ranking scene asynchronously while mirroring progress on
 * loadSlider. Each method is a coroutine that callers must run with StartCoroutine; it polls the
 * async field once per frame until the load finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SceneManagers
{
    public class SceneMgr : MonoBehaviour
    {
        [SerializeField]
        private Slider loadSlider;

        /// <summary>
        /// Each load method overwrites this with its own operation.
        /// </summary>
        AsyncOperation async;

        public IEnumerator GameMainLoadData()
        {
            async = SceneManager.LoadSceneAsync("Scenes/GameMain");

            while (!async.isDone)
            {
                // Unity reports load progress only up to 0.9 before activation, so the value is
                // rescaled: 0.45 shows 0.5, and 0.9 or more shows a full bar.
                var progressVal = Mathf.Clamp01(async.progress / 0.9f);
                loadSlider.value = progressVal;

                yield return null;
            }
        }

        public IEnumerator MenuLoadData()
        {
            async = SceneManager.LoadSceneAsync("Scenes/Menu");


            while (!async.isDone)
            {
                var progressVal = Mathf.Clamp01(async.progress / 0.9f);
                loadSlider.value = progressVal;

                yield return null;
            }
        }

        public IEnumerator TitleLoadData()
        {
            async = SceneManager.LoadSceneAsync("Scenes/Title");


            while (!async.isDone)
            {
                var progressVal = Mathf.Clamp01(async.progress / 0.9f);
                loadSlider.value = progressVal;

                yield return null;
            }
        }

        public IEnumerator RankingLoadData()
        {
            async = SceneManager.LoadSceneAsync("Scenes/Ranking");

            while (!async.isDone)
            {
                var progressVal = Mathf.Clamp01(async.progress / 0.9f);
                loadSlider.value = progressVal;

                yield return null;
            }
        }
    }
}
