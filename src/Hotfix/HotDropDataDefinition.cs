using Qingame.Text;
using Qingame.Utils;
using Dalnoro.App.Item;
using Qingame.IO;
using Google.ProtocolBuffers;

namespace Dalnoro.Hotfix
{
	/// <summary>
	/// Registers the type with no replaced members.
	/// </summary>
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(Dalnoro.Defined.DropDataDefinition))]
	class HotDropDataDefinition
	{

	}
}
