using UnityEngine;

public class FogOfWarFast : MonoBehaviour
{
}
