/*
 * Plays the assigned clip through MasterAudio, looked up by the clip's name.
 */
using UnityEngine;

namespace RENNOTIA.Audio
{
    public class PlaySound : MonoBehaviour
    {
        [SerializeField] private AudioClip m_audio;

        public void Play()
        {
            MasterAudio.PlaySound(m_audio.name);
        }
    }
}
