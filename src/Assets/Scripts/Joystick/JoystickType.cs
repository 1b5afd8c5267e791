/*
 * Defines two option sets: joystick mode, and which movement axes are used.
 */
using UnityEngine;

public enum JoystickType { Fixed, Floating, Dynamic };

public enum AxisOptions { Both, Horizontal, Vertical };
