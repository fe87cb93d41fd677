/*
 * Plays a rolling sound on one AudioSource. An optional start clip plays first, then a looping
 * roll clip is queued for when the start clip ends; the pitch rises toward endPitch while the loop
 * plays, and an end clip plays when the roll stops. A single coroutine handle holds the pending
 * queued clip, and each play or stop cancels it first, so at most one clip is ever queued.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class RollSound : MonoBehaviour {

	[Header("Clips")]
	public AudioClip start;
	public AudioClip roll;
	public AudioClip end;

	private AudioSource source;

	[Header("Settings")]
	public float startPitch = 1f;
	public float endPitch = 1.1f;
	public float rampUpSpeed = 1f;
	public float rollAdditionsSpeed = 0.5f;
	private float stepLength = 0.5f;
	private float pitchProgression;

	private bool inRoll;

	void Awake()
	{
		source = GetComponent<AudioSource>();
		source.pitch = startPitch;
		// Per-step Lerp factor: with rampUpSpeed 1, 1 - 1.25^-1 is 0.2, and dividing by 60 gives
		// about 0.0033, so each fixed step closes about 0.33 percent of the gap to endPitch. The
		// clamp keeps the factor between 0 and 1/60.
		stepLength = Mathf.Clamp(1 - Mathf.Pow (1.25f, -rampUpSpeed), 0, 1) / 60;
	}

	void FixedUpdate () 
	{
		if(!inRoll)
			return;
		
		// Runs only once the loop is playing, since inRoll is set only by Play with loop on.
		source.pitch = Mathf.Lerp (source.pitch, endPitch, stepLength);
	}

	public void StartRoll()
	{
		if(source.isPlaying)
			Stop();

		// Start
		inRoll = false;
		pitchProgression = 0;
		source.pitch = startPitch;
		if(start != null)
		{
			Play(start, false);
			// The roll loop starts after the start clip's length has passed.
			float queueTimer = start.length;
			if(queueTimer < 0) queueTimer = 0;
			PlayIn(roll, queueTimer, true);
		}

		// Roll
		else
		{
			Play(roll, true);		
		}
	}

	public void EndRoll()
	{
		Stop();

		// Stop cancels any queued roll before the end clip plays as a one-shot.
		source.PlayOneShot(end);
	}

	public void Stop()
	{
		if(queue != null)
			StopCoroutine(queue);

		inRoll = false;
		source.Stop();
	}

	private void Play(AudioClip clip, bool loop)
	{
		if(queue != null)
			StopCoroutine(queue);

		if(loop)
		{
			source.clip = clip;
			source.loop = true;
			inRoll = true;
			source.Play();
		}
		else
		{
			source.PlayOneShot(clip);
		}
	}

	private void PlayIn(AudioClip clip, float time, bool loop)
	{
		if(queue != null)
			StopCoroutine(queue);
		
		queue = StartCoroutine(Queue(clip, time, loop));
	}

	IEnumerator Queue(AudioClip clip, float time, bool loop)
	{
		// Real-time wait, so Time.timeScale does not stretch or pause the gap before the loop.
		yield return new WaitForSecondsRealtime(time);

		Play(clip, loop);
	}

	Coroutine queue;
}
