/*
 * Pairs an optional opening clip with an optional loop clip and derives from them the lengths,
 * whether two sequences hold the same clips, and whether the sequence is empty. A missing clip
 * counts as zero length.
 */
using UnityEngine;

namespace Framework.Sound
{
    public struct MusicSequence
    {
        public AudioClip opening;
        public AudioClip loop;

        public MusicSequence(AudioClip opening, AudioClip loop)
        {
            this.opening = opening;
            this.loop = loop;
        }
        public float OpeningLength
        {
            get
            {
                if(opening == null) return 0f;
                return opening.length;
            }
        }
        
        public float LoopLength
        {
            get
            {
                if(loop == null) return 0f;
                return loop.length;
            }
        }

        public override string ToString()
        {
            // remember these fields can be null
            return string.Format("MusicSequence: Opening - {0}, Loop - {1}",
            opening == null ? "null" : opening.name,
            loop == null ? "null" : loop.name);
        }

        /// <summary>
        /// Example: a 4 s opening and a 10 s loop give 14; with no opening the total is just the
        /// loop length.
        /// </summary>
        public float TotalLength
        {
            get
            {
                return OpeningLength + LoopLength;
            }
        }

        /// <summary>
        /// Compares clip references only. Anything that is not a MusicSequence, including null,
        /// returns false, and a struct argument is boxed to pass through object.
        /// </summary>
        public bool HasSameClips(object other)
        {
            if(!(other is MusicSequence)) return false;

            MusicSequence otherSequence = (MusicSequence)other;
            // another field that can potentially be null
            return opening == otherSequence.opening && loop == otherSequence.loop;
        }

        /// <summary>
        /// Because this is a struct, only the copy it is called on is cleared; copies held
        /// elsewhere keep their clips.
        /// </summary>
        public void Clear()
        {
            opening = null;
            loop = null;
        }

        public AudioClip FirstClip()
        {
            return opening == null ? loop : opening;
        }

        // if there's nothing there (two nulls)
        // that's an empty sequence, return true
        public bool IsEmpty()
        {
            return opening == null && loop == null;
        }
    }
}
