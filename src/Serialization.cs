/*
 * Wraps a list in a [Serializable] object with one serialized field, so Unity serialization can
 * store it and ToList returns it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List<>的序列化反序列化用。
/// </summary>
[Serializable]
public class Serialization<T> {
	[SerializeField]
	List<T> target;

	public List<T> ToList() { return target; }
	
	public Serialization(List<T> target) {
		this.target = target;
	}
}
