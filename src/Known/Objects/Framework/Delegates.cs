/*
 * The project's own delegate types for parameterless, two- and three-argument functions and
 * actions.
 */
namespace DalnoVan.Known.Objects.Framework
{
    public delegate TResult Function<TResult>();

    public delegate TResult Function<T1, T2, TResult>(T1 arg1, T2 arg2);

    public delegate void Action();

    public delegate void Action<T1, T2>(T1 arg1, T2 arg2);

    public delegate void Action<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
}
