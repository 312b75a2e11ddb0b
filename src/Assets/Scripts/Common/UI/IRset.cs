//对象池回收时重置
public interface IRset
{
    /// <summary>
    /// Implementers restore fresh state so a reused pooled object carries nothing over.
    /// </summary>
    void reset();
}
