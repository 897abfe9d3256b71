/*
 * Replaces any object tagged Music with a new copy of Musika whenever this component wakes.
 */
using UnityEngine;

public class musicdelete : MonoBehaviour
{
    public GameObject Musika;
    void Awake()
    {
        // Only one tagged object is returned, so any others stay alive.
        GameObject music = GameObject.FindGameObjectWithTag("Music");
        if (music != null)
        {
            Destroy(music);
            Instantiate(Musika); 
        }
        else
        {
            Instantiate(Musika);
        }
    }
}
