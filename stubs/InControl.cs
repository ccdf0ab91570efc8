// Stands in for the InControl input-device library: a list of attached devices (none unless a
// caller adds one) whose vibration is only kept.
using System.Collections.Generic;

namespace InControl
{
    public class InputDevice
    {
        public int SortOrder;
        public float Vibration;

        public void Vibrate(float intensity) { Vibration = intensity; }

        public void StopVibration() { Vibration = 0f; }
    }

    public static class InputManager
    {
        public static readonly List<InputDevice> Devices = new List<InputDevice>();
    }
}
