// Stand-in for the Unity engine (UnityEngine): audio sources. There is no sound device: playing only
// sets isPlaying. Not Unity's code.

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
