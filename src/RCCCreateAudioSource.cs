/*
 * Creates a child GameObject at the given object's pose, adds a configured AudioSource, optionally
 * plays it and schedules its removal, then returns the source.
 */
using UnityEngine;

public class RCCCreateAudioSource : MonoBehaviour
{
    public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
    {
        var audioObject = new GameObject(audioName);
        audioObject.transform.position = go.transform.position;
        audioObject.transform.rotation = go.transform.rotation;
        audioObject.transform.parent = go.transform;

        audioObject.AddComponent<AudioSource>();

        audioObject.GetComponent<AudioSource>().minDistance = minDistance;
        audioObject.GetComponent<AudioSource>().volume = volume;
        audioObject.GetComponent<AudioSource>().clip = audioClip;
        audioObject.GetComponent<AudioSource>().loop = loop;
        // Mostly 2D: only 30 percent of the sound is 3D positional.
        audioObject.GetComponent<AudioSource>().spatialBlend = 0.3f;

        if(playNow)
            audioObject.GetComponent<AudioSource>().Play();

        if (destroyAfterFinished)
        {
            // The delay is the clip length in seconds, counted from now even if the source is not
            // playing or is looping; with no clip, removal happens after this frame.
            if (audioClip)
                Destroy(audioObject, audioClip.length);
            else
                Destroy(audioObject);
        }

        audioObject.transform.SetParent(go.transform);

        return audioObject.GetComponent<AudioSource>();
    }
}
