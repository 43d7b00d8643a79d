/*
 * Callback signature for module state events; ModuleChange passes the new property string as
 * value.
 */
namespace Welsavex.Autobahn.Common
{
	public delegate void ModuleEnable(string value);
}
