/*
 * Defines combinable parser option flags; Editor is 0x9, so it includes the AllowPartial bit.
 */
using System;

namespace Mirelio.Nodes
{
    // Flags per il parser
	[Flags]
	public enum LanguageParseFlags
	{
		None					= 0,
		AllowPartial			= 0x1,
		UseCache				= 0x2,
		ExpressionEvaluation	= 0x4,

		Editor					= 0x9
	}
}
