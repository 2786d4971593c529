// Stand-in for the post-processing asset's FXPostProcess camera effect: nothing is drawn, only .enabled is kept.
using UnityEngine;

public class FXPostProcess : MonoBehaviour
{
}
