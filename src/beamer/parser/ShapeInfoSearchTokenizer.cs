/*
 * Turns a shape into parsed search token strings, one per designation that is present. Each
 * designation is followed by description attributes looked up in nl.strings, the shape's standards
 * and its material name.
 */
using System.Linq;
using jalrofen.util.collections;
using beamer.model.parser;
using beamer.model.shape;

namespace beamer.parser {
internal class ShapeInfoSearchTokenizer {
	public static TokenString[] generateSearchTokens(ShapeInfo shape) {
		var shapeMaterial = getMaterialAttribute(in shape);
		var additionalAttributes = 
				ShapeInfo.additionalDescriptionAttributes(shape)
				.map(a => jalrofen.apps.nls.nl.strings/a)
				.Concat(shape.standards)
				.Concat(new[]{ shapeMaterial }.notNull())
				;

		string decoratorString = string.Join(" ",additionalAttributes);

		// Null designations map to null and are then dropped by notNull, so a shape with two
		// designations yields two entries.
		string? decorate(string? maybeLabel) {
			return maybeLabel is not null ? (maybeLabel+" "+decoratorString) : null;
		}

		return new[] {
			decorate(shape.designationSI),
			decorate(shape.designationSIAlt),
			decorate(shape.designationFPS),
			decorate(shape.designationFPSAlt),
		}.notNull().toArray()
				.map(a => UserQueryService.instance.parseUserQuery(a))
				.toArray()
				;
	}

	/// <summary>
	/// The material category key goes through the same nl.strings lookup as the attributes.
	/// </summary>
	private static string getMaterialAttribute(in ShapeInfo shape) {
		string materialName = beamer.material.MaterialCategory.toNLKey(shape.material);
		return jalrofen.apps.nls.nl.strings/materialName;
	}
}
}
