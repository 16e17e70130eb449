// Stand-in for Prime31's P31 namespace: the scripts import it and use nothing from it.
namespace P31
{
	public static class Prime31
	{
	}
}
