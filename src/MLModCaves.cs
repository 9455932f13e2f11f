using UnityEngine;

public class MLModCaves : MagelandsMod {
    public override bool initialize()
    {
        // Registers the empty caves pass under the Structures step.
        ChunkGenerator.registerPass2D(StepName.Structures, new GENERATOR_Caves());
        return true;
    }
}
