/*
 * Adds its own AudioSource in Start, passes it to SoundSetting.AdditionSoundAudio, and plays the
 * assigned clip once on every pointer press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerDownHandler
{
    public AudioClip click;
	private AudioSource source;

    void Start()
    {
		source = this.gameObject.AddComponent<AudioSource> ();
		source.clip = click;
		source.loop = false;

		SoundSetting.AdditionSoundAudio (source,false);
    }


	public void OnPointerDown(PointerEventData eventData)
	{
		source.Play ();
    }
}
