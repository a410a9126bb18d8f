/*
 * Tells a changing snow mode (0) apart from a stable one (1).
 */
using UnityEngine;

internal enum SnowMode
{
    CHANGE = 0,
    STABLE = 1
}
