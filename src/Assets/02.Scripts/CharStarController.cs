/*
 * An empty component that adds no behaviour to the object holding it.
 */
using UnityEngine;

public class CharStarController : MonoBehaviour
{
}
