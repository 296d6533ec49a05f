// Stand-in for Stan's Assets' SA.Common.Pattern.Singleton<T>. Not the real library: a plain class
// singleton made on first use, with no GameObject behind it.
namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : class, new()
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = new T();
				return instance;
			}
		}
	}
}
