// Stand-in for the HOTween tweening plug-in: the scripts import its namespace but call nothing.
namespace Holoville.HOTween
{
	public static class HOTween
	{
	}
}
