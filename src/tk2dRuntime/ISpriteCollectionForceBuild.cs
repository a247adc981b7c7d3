/*
 * Declares a check for whether a sprite collection is used, plus a forced rebuild.
 */
using UnityEngine;

namespace tk2dRuntime
{
	public interface ISpriteCollectionForceBuild
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}	
} // namespace tk2dRuntime
