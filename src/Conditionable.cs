/*
 * Lets `if (x)` on any subclass mean "not null". It also routes == and != through object.Equals,
 * which compares references unless a subclass overrides Equals.
 */
using System;

// 可将该类看做是默认带empty(unique)语义的基类，尽量作为子孙的父类使用以避免实现不必要的equality吧
// implicit是自动转型，explicit相当于(type) expression

/// <summary>
/// API多线程设计应满足的准则：默认总是返回initialized后的对象，错误信息返回另行处理；带empty语义的类有全局的Resolver共享空的empty对象
/// </summary>
public class Conditionable
{
	public static implicit operator bool(Conditionable condition)
	{
		return condition != null;
	}
	public static bool operator ==(Conditionable conl, Conditionable conr)
	{
		return object.Equals(conl, conr);
	}
	public static bool operator !=(Conditionable conl, Conditionable conr)
	{
		return !object.Equals(conl, conr);
	}
	public override bool Equals(object obj)
	{
		return base.Equals(obj);
	}
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
