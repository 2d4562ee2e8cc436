/*
 * Data-only component for pooled objects that holds an in-use flag, a mark, a trace string and
 * arbitrary user data, with no behavior of its own.
 */
using UnityEngine;

public class _PoolMarker : MonoBehaviour
{
	//Pool is used
	public bool __used;

	//Pool Mark
	public string __mark;

	//Pool Timestamp + Call Stack
	public string __trace;

	//Pool Shared UserDefine Object
	public object __userDefineData;
}
