using UnityEngine;

//Base mod class definition
public class MagelandsMod {
	//For version conflicts
	public int version_A;
	public int version_B;
	public int version_C=1;

	//For texture/enum/whatever else is unique
	public string name="UNNAMED";

	public MagelandsMod() {}

	public string getString() {
		// Used as the atlas cache key, e.g. "Base_0.1.9!", so any version change forces an atlas
		// rebuild.
		return (name + '_' + version_A + '.' + version_B + '.' + version_C + '!');
	}

	/// <summary>
	/// The lifecycle runs in the order initialize, start, stop, deinitialize; MageLands ignores the
	/// return values.
	/// </summary>
	public virtual bool initialize() {return false;}
	public virtual bool start() {return false;}
	public virtual bool stop() {return false;}
	public virtual bool deinitialize() {return false;}
}
