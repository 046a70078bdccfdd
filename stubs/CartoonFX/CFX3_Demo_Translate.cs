// Stand-in for Cartoon FX's CFX3_Demo_Translate (the demo helper that moves an effect): not Cartoon
// FX. The build only switches it off through enabled, so it holds nothing more.
using UnityEngine;

public class CFX3_Demo_Translate : MonoBehaviour { }
