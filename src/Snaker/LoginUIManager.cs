/*
 * Declares an empty Snaker MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace Snaker
{
    public class LoginUIManager : MonoBehaviour
    {
    }
}
