/*
 * Declares an empty Unity component that holds no fields or methods.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class ParseTerritoryMap : MonoBehaviour { }
