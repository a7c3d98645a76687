/*
 * Empty PropertyAttribute, so it only marks fields and carries no data.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
