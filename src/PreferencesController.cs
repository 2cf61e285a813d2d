using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the user preferences before entering the game proper, deals with the unity slider
/// as well as setting individual wwise audio sliders
/// </summary>
public class PreferencesController : MonoBehaviour
{
	/// <summary>
	/// Volumes run 0 to 100; first run defaults to full, DEFAULT_VOLUME is not used here.
	/// </summary>
	private const float MAX_VOLUME = 100;
	private const float DEFAULT_VOLUME = 50;

	[SerializeField] private Slider masterSlider;
	[SerializeField] private Slider musicSlider;
	[SerializeField] private Slider SFXSlider;
	[SerializeField] private Slider tiltSensitivitySlider;

	[SerializeField] private float masterVolume;
	[SerializeField] private float SFXVolume;
	[SerializeField] private float soundVolume;
	// We can't make the control maps shared variables because tilt might not be the variable we save for accessibility reasons
	// We want the user's personal preference to override whatever their default setting is -- currently, saved in preferences, not within
	// a scriptable object
	[SerializeField] [Tooltip("The initial value of this when the game first runs will be considered the default")] private Traces.SharedRangeFloat tiltSensitivity;
	[SerializeField] private Traces.GameEvent changeControls;

	private static readonly string masterPref = "master_volume";
	private static readonly string musicPref = "music_volume";
	private static readonly string sfxPref = "sfx_volume";
	private static readonly string languagePref = "language_pref";
	private static readonly string tiltSensitvityPref = "tilt_sens";
	private static readonly string controlPref = "alternate_controls_pref";

	/// <summary>
	/// Seeds missing preferences in Awake so Start on any object reads a defined value; the tilt
	/// default comes from the shared variable's asset value.
	/// </summary>
	void Awake()
	{

		if (!PlayerPrefs.HasKey(masterPref))
		{
			PlayerPrefs.SetFloat(masterPref, MAX_VOLUME);
		}
		if (!PlayerPrefs.HasKey(musicPref))
		{
			PlayerPrefs.SetFloat(musicPref, MAX_VOLUME);
		}
		if (!PlayerPrefs.HasKey(sfxPref))
		{
			PlayerPrefs.SetFloat(sfxPref, MAX_VOLUME);
		}
		if (!PlayerPrefs.HasKey(tiltSensitvityPref))
		{
			PlayerPrefs.SetFloat(tiltSensitvityPref, tiltSensitivity.Value);
		}
		if (!PlayerPrefs.HasKey(controlPref))
		{
			// 0 means standard controls, any non-zero value alternate controls.
			PlayerPrefs.SetInt(controlPref, 0);
		}

		PlayerPrefs.Save();
	}

	// Use this for initialization
	void Start()
	{
		// Set up for tilt, which is separate because we have to use a SharedVariable, and it's baked into the game
		// Remove all listeners from tilt slider in case of carried over from another scene. This also confines event listening
		// to just within one scene, mitigating bugs from being able to affect deactivated game objects
		tiltSensitivitySlider.onValueChanged.RemoveAllListeners();
		tiltSensitivitySlider.minValue = tiltSensitivity.Min;
		tiltSensitivitySlider.maxValue = tiltSensitivity.Max;
		// Value is set before the slider so the later slider change does not write back through
		// the listener.
		tiltSensitivity.Value = PlayerPrefs.GetFloat(tiltSensitvityPref);
		tiltSensitivitySlider.value = tiltSensitivity.Value;
		// Listener added last so assigning min, max and value above does not call
		// SetTiltSensitivity.
		tiltSensitivitySlider.onValueChanged.AddListener(SetTiltSensitivity);

		// Volume sliders are optional, but tiltSensitivitySlider above is used without such a
		// check.
		if (musicSlider != null && SFXSlider != null && masterSlider != null)
		{
			masterVolume = masterSlider.value;
			SFXVolume = SFXSlider.value;
			soundVolume = musicSlider.value;
			masterSlider.GetComponent<Slider>().value = PlayerPrefs.GetFloat(masterPref);
			SFXSlider.GetComponent<Slider>().value = PlayerPrefs.GetFloat(sfxPref);
			musicSlider.GetComponent<Slider>().value = PlayerPrefs.GetFloat(musicPref);
		}

		if (changeControls != null)
		{
			// Broadcast at start so control listeners pick up the saved choice without waiting for
			// a toggle.
			changeControls.Raise(new Traces.BoolEventArgs(PlayerPrefs.GetInt(controlPref) != 0));
		}

		//il8n stuff
		if (PlayerPrefs.HasKey(languagePref))
			Traces.Il8n.ChangeLocale(PlayerPrefs.GetString(languagePref));
	}

	public void ChangeGameLocale(string newLocale)
	{
		Traces.Il8n.ChangeLocale(newLocale);
		Debug.Log("change locale");
		PlayerPrefs.SetString(languagePref, newLocale);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Saved value is also used as the Wwise RTPC name and value, so the RTPC must be named like
	/// the preference key.
	/// </summary>
	public void SetMasterVolume(float newVolume)
	{
		PlayerPrefs.SetFloat(masterPref, newVolume);
		PlayerPrefs.Save();
		AkSoundEngine.SetRTPCValue(masterPref, newVolume);
		masterVolume = newVolume;
	}

	public void SetMusicVolume(float newVolume)
	{
		PlayerPrefs.SetFloat(musicPref, newVolume);
		PlayerPrefs.Save();
		AkSoundEngine.SetRTPCValue(musicPref, newVolume);
		soundVolume = newVolume;
	}

	public void SetSfxVolume(float newVolume)
	{
		PlayerPrefs.SetFloat(sfxPref, newVolume);
		PlayerPrefs.Save();
		AkSoundEngine.SetRTPCValue(sfxPref, newVolume);
		SFXVolume = newVolume;
	}

	public void SetTiltSensitivity(float newSensitivity)
	{
		PlayerPrefs.SetFloat(tiltSensitvityPref, newSensitivity);
		PlayerPrefs.Save();

		
		tiltSensitivity.Value = newSensitivity;
	}

	public void SetAlternateControls(bool useAlternateControls)
	{
		PlayerPrefs.SetInt(controlPref, useAlternateControls ? 1 : 0);
		PlayerPrefs.Save();
		if (changeControls != null)
		{
			changeControls.Raise(new Traces.BoolEventArgs(useAlternateControls));
		}
	}
}
