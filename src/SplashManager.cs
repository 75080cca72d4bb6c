/*
 * Plays the splash sequence: three cat sounds one second apart and, once fadeAnime is no longer
 * playing, shows the loading object and starts loading the Title scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SceneManagers;
using UniRx;

public class SplashManager : MonoBehaviour
{
    public delegate void Delegate();
    [SerializeField]
    private GameObject LoadMgr;

    [SerializeField]
    private SceneMgr SceneMg;

    public Animation fadeAnime;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(NyanSe());

        // First() completes after its first match, so the load starts only once; if the animation
        // is already stopped on the first frame, loading starts right away.
        Observable.EveryUpdate().First(_ => !fadeAnime.isPlaying).Subscribe(_ =>
        {
            LoadMgr.SetActive(true);
            StartCoroutine(SceneMg.TitleLoadData());
        });
    }

    /// <summary>
    /// 鳴き声
    /// </summary>
    /// <returns></returns>
    private IEnumerator NyanSe()
    {
        AudioManager.Instance.PlaySE("cat-cry1");

        yield return new WaitForSeconds(1f);


        AudioManager.Instance.PlaySE("cat-cry2");

        yield return new WaitForSeconds(1f);


        AudioManager.Instance.PlaySE("cat-cry1");



    }

    // Update is called once per frame
    void Update()
    {

    }
}
