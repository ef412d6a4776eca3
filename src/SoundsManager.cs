/*
 * Plays any of four assigned clips on demand through the AudioSource on the same object.
 * PlayOneShot lets overlapping sounds play together.
 */
using UnityEngine;

//Proposito: Reproduce los efectos de sonido del juego
public class SoundsManager : MonoBehaviour
{
    public static SoundsManager instance;

    public AudioClip lineCompleted, popSound, tetrimoSpawn, tetrimoPlacement;
    AudioSource audioSource;

    private void Awake( )
    {
        instance = this;
        // An AudioSource must sit on this GameObject. Awake looks it up once, and every Play
        // method uses it.
        audioSource = GetComponent<AudioSource>( );
    }

    public void PlayLineCompleted( )
    {
        audioSource.PlayOneShot( lineCompleted );
    }

    public void PlayPopSound( )
    {
        audioSource.PlayOneShot( popSound );
    }

    public void PlayTetrimoSpawn( )
    {
        audioSource.PlayOneShot( tetrimoSpawn );
    }

    public void PlayTetrimoPlacement( )
    {
        audioSource.PlayOneShot( tetrimoPlacement );
    }
}
