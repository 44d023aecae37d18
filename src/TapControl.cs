using UnityEngine;

public class TapControl : MonoBehaviour
{
}
