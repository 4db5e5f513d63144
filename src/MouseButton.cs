/*
 * Indices for Unity's mouse-button input calls.
 */
using UnityEngine;

/// <summary>
/// 规范定义，用于产品内部对于鼠标的判断使用。
/// </summary>
public static class MouseButton
{
	public static int left = 0;
	public static int right = 1;
	public static int middle = 2;
}
