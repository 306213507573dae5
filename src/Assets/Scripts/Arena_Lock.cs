/*
 * An empty component that adds no behaviour to the object holding it.
 */
using UnityEngine;

public class Arena_Lock : MonoBehaviour
{
}
