/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    public class LevelSelectorView : MonoBehaviour
    {
    }
}
