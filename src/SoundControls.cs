/*
 * Binds the music and effects sliders to the "Music" and "SFX" volumes of the injected GameSound.
 * Each slider change is written through SetVolume, and the volumes are saved when the controls are
 * destroyed.
 */
using UnityEngine;
using LorvaTor.Injection;

public class SoundControls : MonoBehaviour
{
	[Header("Components")]
	public ToggleSlider music;
	public ToggleSlider sfx;


	[Inject(false)]
	protected Sound.GameSound sound;

	private void Start()
	{
		Injector.Inject(this);

		sfx.slider.minValue = Sound.GameSound.DB_MIN;
		sfx.slider.maxValue = Sound.GameSound.DB_MAX;
		sfx.slider.value = sound.GetVolume("SFX");
		sfx.onValueChanged.AddListener(OnAudioChanged);
		
		// When the stored volume is at or below the slider minimum, the toggle's returnValue is
		// taken from GetDefaultVolume instead.
		if (sfx.slider.value <= sfx.slider.minValue)
		{
			sfx.returnValue = sound.GetDefaultVolume("SFX");
		}

		music.slider.minValue = Sound.GameSound.DB_MIN;
		music.slider.maxValue = Sound.GameSound.DB_MAX;
		music.slider.value = sound.GetVolume("Music");
		music.onValueChanged.AddListener(OnMusicChanged);
		
		if (music.slider.value <= music.slider.minValue)
		{
			music.returnValue = sound.GetDefaultVolume("Music");
		}
	}

	private void OnDestroy()
	{
		sound.Save();
	}

	protected void OnAudioChanged(float value)
	{
		sound.SetVolume("SFX", value);
	}

	protected void OnMusicChanged(float value)
	{
		sound.SetVolume("Music", value);
	}
}
