/*
 * Plays the sound whose name is stored in tombstoneSound through the SoundManager singleton.
 */
using UnityEngine;

namespace Zentabex
{
    public class Tombstone : MonoBehaviour
    {
        public string tombstoneSound;

        public void PlayTobmstoneSound()
        {
            SoundManager.Instance.Play(tombstoneSound);
        }
    }
}
