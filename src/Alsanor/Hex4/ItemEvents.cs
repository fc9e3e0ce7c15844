/*
 * Component holding an item's list of pending events; each event has an id, a free-form options
 * dictionary and a delay. GetEventByID returns the first event with the given id, or null when
 * none matches. AddBaseDelay overwrites an event's delay with the value of the item's
 * ItemEventsBaseDelay component when the item has one, and otherwise leaves it unchanged.
 */
using Entitas;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class ItemEvents : Hex4Component
    {
        public ItemEvents()
        {
            events = new List<Event>();

        }

        public List<Event> events
        {
            get;
            set;
        }

        public Event GetEventByID(ItemEventId eventID)
        {
            Event ev;
            var i = 0;
            for (i = 0; i < events.Count; i++)
            {
                ev = events[i];
                if (ev.id == eventID)
                    return ev;
            }

            return null;
        }


        /// <summary>
        /// Options are keyed by strings such as "color" or "targetPosition" and hold values of any
        /// type, so whoever reads them must cast.
        /// </summary>
        public class Event
        {
            float _delay;
            public Event()
            {
                options = new Dictionary<string, object>();
            }

            public ItemEventId id
            {
                get;
                set;
            }

            public Dictionary<string, object> options
            {
                get;
                set;
            }

            public float delay
            {
                get { return _delay; }
                set
                {
                    _delay = value;
                }
            }

            public void AddBaseDelay(Entity item)
            {
                if (item.HasComponent(CId.ItemEventsBaseDelay))
                    delay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
            }
        }
    }
}
