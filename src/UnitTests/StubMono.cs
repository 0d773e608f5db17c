/*
 * Declares an empty MonoBehaviour for tests that need a concrete component type.
 */
using UnityEngine;

namespace UnitTests
{
    public class StubMono : MonoBehaviour
    {
    } 
}
