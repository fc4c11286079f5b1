using UnityEngine;

/// <summary>The grown-ups' check in front of purchases; the home screen only holds a reference to it.</summary>
public class ParentalGateway : MonoBehaviour
{
}
