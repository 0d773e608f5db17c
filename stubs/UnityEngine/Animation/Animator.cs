// Stand-in for Unity's Animator and RuntimeAnimatorController: no clips play; the Animator records
// its parameters, and a trigger calls the animation events that the controller holds for it (the
// engine's clip data, registered with AddEvent), after their delays in scaled time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        private readonly List<AnimationEventEntry> _events = new List<AnimationEventEntry>();

        public RuntimeAnimatorController(string name)
        {
            this.name = name;
        }

        /// <summary>Registers a call of method (SendMessage-like) delay seconds after trigger is set.</summary>
        public void AddEvent(string trigger, string method, float delay)
        {
            _events.Add(new AnimationEventEntry { Trigger = trigger, Method = method, Delay = delay });
        }

        internal IEnumerable<AnimationEventEntry> EventsFor(string trigger)
        {
            foreach (var entry in _events)
            {
                if (entry.Trigger == trigger)
                {
                    yield return entry;
                }
            }
        }

        internal class AnimationEventEntry
        {
            public string Trigger;
            public string Method;
            public float Delay;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Animators with events still to send; Tick goes through them.</summary>
        private static readonly List<Animator> Waiting = new List<Animator>();

        [System.NonSerialized]
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        [System.NonSerialized]
        private List<PendingEvent> _pending = new List<PendingEvent>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value)
        {
            _values[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return _values.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        /// <summary>
        /// Sets the trigger. When the controller has events for it, the transition takes it at
        /// once (the trigger resets) and the events are sent after their delays.
        /// </summary>
        public void SetTrigger(string name)
        {
            _values[name] = true;
            if (runtimeAnimatorController == null)
            {
                return;
            }
            foreach (var entry in runtimeAnimatorController.EventsFor(name))
            {
                _values[name] = false;
                _pending.Add(new PendingEvent { Method = entry.Method, Left = entry.Delay });
                if (!Waiting.Contains(this))
                {
                    Waiting.Add(this);
                }
            }
        }

        /// <summary>Called by the frame loop once a frame: sends the events that are due on enabled animators.</summary>
        internal static void Tick(float scaledDt)
        {
            foreach (var animator in Waiting.ToArray())
            {
                if (animator == null || animator._pending.Count == 0)
                {
                    Waiting.Remove(animator);
                    continue;
                }
                if (!animator.isActiveAndEnabled)
                {
                    continue;
                }
                var due = new List<string>();
                var pending = animator._pending;
                for (int i = 0; i < pending.Count; i++)
                {
                    pending[i].Left -= scaledDt;
                    if (pending[i].Left <= 1e-5f)
                    {
                        due.Add(pending[i].Method);
                        pending.RemoveAt(i--);
                    }
                }
                foreach (var method in due)
                {
                    if (animator != null && animator.isActiveAndEnabled)
                    {
                        animator.gameObject.SendMessage(method, null);
                    }
                }
            }
        }

        private class PendingEvent
        {
            public string Method;
            public float Left;
        }
    }
}
