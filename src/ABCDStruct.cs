/*
 * Bundles four unsigned 32-bit fields, A to D, in one value type.
 */
using UnityEngine;

internal struct ABCDStruct
{
	public uint A, B, C, D;
}
