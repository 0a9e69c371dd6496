/*
 * A CraterData subtype with no added members, usable as its own component type.
 */
using UnityEngine;

public class TeleportCrater : CraterData
{
}
