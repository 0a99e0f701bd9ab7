/*
 * Declares an empty internal parser type within the app's namespace.
 */
namespace Pelvedor
{
	internal class TemplateParser
	{
	}
}
