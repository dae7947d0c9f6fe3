// Stand-in for the PigeonCoopToolkit trail renderer: a trail component that draws nothing.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class SmoothTrail : MonoBehaviour { }
}
