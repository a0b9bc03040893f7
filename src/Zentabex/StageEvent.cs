/*
 * A field object whose only added data is a message string.
 */
using UnityEngine;
using SYNONEX;

namespace Zentabex
{
    public class StageEvent : FieldThing
    {
        public string message;
    }

}
