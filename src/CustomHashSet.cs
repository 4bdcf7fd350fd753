using System.Collections.Generic;

/// <summary>
/// A set of values that takes repeats without complaint.
/// </summary>
public class CustomHashSet<T>
{
	private HashSet<T> values = new HashSet<T>();

	public int Count { get { return values.Count; } }

	public void Add(T value)
	{
		values.Add(value);
	}

	public bool Contains(T value)
	{
		return values.Contains(value);
	}

	public void Clear()
	{
		values.Clear();
	}

	public IEnumerable<T> GetValues()
	{
		return values;
	}
}
