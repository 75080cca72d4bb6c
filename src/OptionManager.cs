/*
 * A volume settings panel. Awake and Close load the saved BGM and SE volumes from PlayerPrefs,
 * using 0.5 when unset, into AudioManager and the sliders. Update pushes the slider values to
 * AudioManager every frame so changes are heard live, and Fixvol saves them. Closing without
 * Fixvol reverts both volumes to the saved values.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionManager : MonoBehaviour {
  public Slider _sliderBgm;
  public Slider _sliderSe;

  public Text _bgmVolText;
  public Text _seVolText;

  private void Awake() {
    AudioManager.m_BgmVol = PlayerPrefs.GetFloat("BgmVol", 0.5f);
    AudioManager.m_seVol = PlayerPrefs.GetFloat("SeVol", 0.5f);

    _sliderBgm.value = PlayerPrefs.GetFloat("BgmVol", 0.5f);
    _sliderSe.value = PlayerPrefs.GetFloat("SeVol", 0.5f);
  }

  // Start is called before the first frame update
  private void Start() {
  }

  // Update is called once per frame
  private void Update() {
    AudioManager.m_BgmVol = _sliderBgm.value;
    AudioManager.m_seVol = _sliderSe.value;
    // Shows the slider value as a whole percent, so 0.756 becomes 音量76.
    _bgmVolText.text = "音量" + (_sliderBgm.value * 100f).ToString("f0");
    _seVolText.text = "音量" + (_sliderSe.value * 100f).ToString("f0");
  }

  public void Fixvol() {
    PlayerPrefs.SetFloat("BgmVol", AudioManager.m_BgmVol);
    PlayerPrefs.SetFloat("SeVol", AudioManager.m_seVol);
    // Only Fixvol writes the keys; the panel hides itself either way.
    gameObject.SetActive(false);
  }

  public void Close() {
    AudioManager.m_BgmVol = PlayerPrefs.GetFloat("BgmVol", 0.5f);
    AudioManager.m_seVol = PlayerPrefs.GetFloat("SeVol", 0.5f);

    _sliderBgm.value = PlayerPrefs.GetFloat("BgmVol", 0.5f);
    _sliderSe.value = PlayerPrefs.GetFloat("SeVol", 0.5f);
    gameObject.SetActive(false);
  }
}
