// Stand-in for the Spine runtime spine-csharp, namespace Spine (not served by any registry): only what src/ calls.
// There is no skeleton data, so every animation lasts AnimationState.StandInAnimationDuration seconds of game time
// (1 s). AnimationState keeps one entry playing per track and a queue behind it: when the playing entry reaches its
// end, its Complete event and then the state's Complete event fire (every loop for a looping entry); a non-looping
// entry then gives way to the next queued one, which starts after its delay (counted from the start of the entry
// before it when positive, as Spine does, but never before that entry has completed). Entry events (Event) are
// never raised: there are no keyed events without skeleton data. SkeletonAnimation (Spine.Unity) advances its state
// by Time.deltaTime each frame.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        /// <summary>Stand-in only: how long every animation lasts, in seconds.</summary>
        public static float StandInAnimationDuration = 1f;

        private readonly Dictionary<int, Track> _tracks = new Dictionary<int, Track>();

        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var track = GetTrack(trackIndex);
            track.Queue.Clear();
            var entry = new TrackEntry(trackIndex, animationName, loop, 0f);
            track.Current = entry;
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var track = GetTrack(trackIndex);
            var entry = new TrackEntry(trackIndex, animationName, loop, delay);
            if (track.Current == null && track.Queue.Count == 0)
            {
                entry.WaitLeft = delay > 0f ? delay : 0f;
                track.Current = entry;
            }
            else
            {
                track.Queue.Enqueue(entry);
            }
            return entry;
        }

        /// <summary>Advances every track by delta seconds, firing Complete events as entries reach their end.</summary>
        public void Update(float delta)
        {
            if (delta < 0f) delta = 0f;
            foreach (var track in new List<Track>(_tracks.Values))
                UpdateTrack(track, delta);
        }

        private void UpdateTrack(Track track, float delta)
        {
            // Several short entries may end within one frame; each gets its Complete in order.
            for (int guard = 0; guard < 1000 && track.Current != null && delta > 0f; guard++)
            {
                var entry = track.Current;
                if (!entry.Loop && entry.CompletedLoops > 0)
                {
                    // Completed and holding its last frame: the next queued entry (if any) takes over.
                    if (track.Queue.Count == 0) return;
                    StartNext(track, entry);
                    continue;
                }

                if (entry.WaitLeft > 0f)
                {
                    float wait = entry.WaitLeft < delta ? entry.WaitLeft : delta;
                    entry.WaitLeft -= wait;
                    delta -= wait;
                    if (entry.WaitLeft > 0f) return;
                }

                float duration = StandInAnimationDuration > 0f ? StandInAnimationDuration : 0.0001f;
                float loopEnd = (entry.CompletedLoops + 1) * duration;
                if (entry.TrackTime + delta < loopEnd)
                {
                    entry.TrackTime += delta;
                    return;
                }

                float used = loopEnd - entry.TrackTime;
                entry.TrackTime = loopEnd;
                delta -= used;
                entry.CompletedLoops++;
                entry.RaiseComplete();
                Complete?.Invoke(entry);

                if (track.Current != entry) continue; // a handler set another animation
                if (track.Queue.Count > 0) StartNext(track, entry);
                else if (!entry.Loop) return; // holds its last frame
            }
        }

        private static void StartNext(Track track, TrackEntry previous)
        {
            var next = track.Queue.Dequeue();
            // A positive delay counts from the start of the entry before; the time that entry played counts.
            next.WaitLeft = next.Delay > 0f ? System.Math.Max(0f, next.Delay - previous.TrackTime) : 0f;
            track.Current = next;
        }

        private Track GetTrack(int index)
        {
            if (!_tracks.TryGetValue(index, out var track))
                _tracks[index] = track = new Track();
            return track;
        }

        private sealed class Track
        {
            public TrackEntry Current;
            public readonly Queue<TrackEntry> Queue = new Queue<TrackEntry>();
        }
    }

    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackIndex = trackIndex;
            AnimationName = animationName;
            Loop = loop;
            Delay = delay;
        }

        public int TrackIndex { get; }
        public string AnimationName { get; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; internal set; }

        internal float WaitLeft;
        internal int CompletedLoops;

        public event AnimationState.TrackEntryDelegate Complete;

        /// <summary>Never raised by the stand-in (no skeleton data, so no keyed events).</summary>
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void RaiseComplete() => Complete?.Invoke(this);

        public override string ToString() => AnimationName ?? "<none>";
    }

    public class Event
    {
        public Event(EventData data)
        {
            Data = data;
        }

        public EventData Data { get; }
    }

    public class EventData
    {
        public EventData(string name)
        {
            this.name = name;
        }

        public string name;
    }
}
