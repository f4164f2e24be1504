/*
 * An empty Unity MonoBehaviour that adds no fields or behaviour.
 */
using UnityEngine;

public class RD_Mode : MonoBehaviour
{

}
