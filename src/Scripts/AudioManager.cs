/*
 * Shared access point that plays the shoot and monster-death clips at the main camera's position;
 * each call does nothing while its clip is unassigned.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    public AudioClip shoot;
    public AudioClip monster_dead;

    void Awake()
    {
        // If more than one instance wakes, the last one overwrites Instance.
        Instance = this;
    }
    
    public void Shoot()
    {
        if (shoot != null)
        {
            AudioSource.PlayClipAtPoint(shoot, Camera.main.transform.position);
        }
    }
    
    public void MonsterDead()
    {
        if (monster_dead != null)
        {
            AudioSource.PlayClipAtPoint(monster_dead, Camera.main.transform.position);
        }
    }
}
