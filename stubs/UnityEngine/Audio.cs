// Stand-in for the Unity engine's audio, written so the game's scripts run without Unity: sounds are printed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            Runner.Print("sound: " + clip?.name);
        }

        public void Stop()
        {
            Runner.Print("sound: stop");
        }

        public void PlayOneShot(AudioClip clip) => Runner.Print("sound: " + clip?.name);
    }
}
