using UnityEngine;

/// <summary>
/// A very basic Panel class, so more specific panels can extend this.
/// </summary>
public class BasePanel : MonoBehaviour
{
}
