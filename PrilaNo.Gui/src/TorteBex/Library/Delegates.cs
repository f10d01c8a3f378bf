/*
 * Delegates for a getter with no argument, a getter with one argument, and a plain action.
 */
namespace TorteBex.Library {
	public delegate TResult Getter<TResult>();
	public delegate TResult Getter<TResult, TArg>(TArg arg);
	public delegate void Executter();
}
