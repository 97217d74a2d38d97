/*
 * Declares an empty component, flagged to execute in edit mode, with no behaviour of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HierarchyDisabler: MonoBehaviour {}
