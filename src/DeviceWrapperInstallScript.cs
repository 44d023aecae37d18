/*
 * Empty component, added through the General/Input Wrapper component menu.
 */
using UnityEngine;

[AddComponentMenu("General/Input Wrapper")]
public class DeviceWrapperInstallScript : MonoBehaviour
{
}
