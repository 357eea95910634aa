/// <summary>
/// Observer notified either with a value of type K or with no data.
/// </summary>
public interface ITypedObserver<K> {
	void Notify(K data);
	void Notify();
}
