using Meldera.Text;
using Meldera.Utils;
using Dalnoro.App.Item;
using Meldera.IO;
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
