/*
 * Contract for views that show data for a uid and toggle selection.
 */
namespace Dalnoro.Module
{
	public interface IShowData
	{
		void showData(uint uid);
		void SetSelect(bool value);
	}
}
