/*
 * Gives the platter's meshes as lazily loaded static properties. Each getter passes its own
 * backing field by ref, a resource file name and a mesh name to SerpentsHollowMeshBank.Load, which
 * can store the loaded mesh in that field for later reads. Nothing is loaded until a property is
 * first read, so the cost falls on whichever code reads it first, and every field starts null.
 */
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// The Grizzled Platter's baked PBFM meshes, loaded from the DLL through
    /// SerpentsHollowMeshBank's loader.
    /// </summary>
    internal static class MeshBank
    {
        /// <summary>
        /// Backing fields, one per property below; in the shown code each is touched only through
        /// the ref passed to Load.
        /// </summary>
        private static Mesh _strandMatA, _strandMatB, _strandMatC, _pulledMeat;
        private static Mesh _strandClumpA, _strandClumpB, _strandClumpC, _fibreShredA, _fibreShredB;
        private static Mesh _turnipHalf, _carrotRoundA, _carrotRoundB, _bfHerbs;

        internal static Mesh StrandMatA { get { return SerpentsHollowMeshBank.Load(ref _strandMatA, "strand_mat_a.bin", "StrandMatA"); } }
        internal static Mesh StrandMatB { get { return SerpentsHollowMeshBank.Load(ref _strandMatB, "strand_mat_b.bin", "StrandMatB"); } }
        internal static Mesh StrandMatC { get { return SerpentsHollowMeshBank.Load(ref _strandMatC, "strand_mat_c.bin", "StrandMatC"); } }
        internal static Mesh PulledMeat { get { return SerpentsHollowMeshBank.Load(ref _pulledMeat, "pulled_meat.bin", "PulledMeat"); } }

        /// <summary>
        /// File and mesh names are paired per property, so renaming a resource file means changing
        /// the string on its line here.
        /// </summary>
        internal static Mesh StrandClumpA { get { return SerpentsHollowMeshBank.Load(ref _strandClumpA, "strand_clump_a.bin", "StrandClumpA"); } }
        internal static Mesh StrandClumpB { get { return SerpentsHollowMeshBank.Load(ref _strandClumpB, "strand_clump_b.bin", "StrandClumpB"); } }
        internal static Mesh StrandClumpC { get { return SerpentsHollowMeshBank.Load(ref _strandClumpC, "strand_clump_c.bin", "StrandClumpC"); } }
        internal static Mesh FibreShredA { get { return SerpentsHollowMeshBank.Load(ref _fibreShredA, "fibre_shred_a.bin", "FibreShredA"); } }
        internal static Mesh FibreShredB { get { return SerpentsHollowMeshBank.Load(ref _fibreShredB, "fibre_shred_b.bin", "FibreShredB"); } }

        internal static Mesh TurnipHalf { get { return SerpentsHollowMeshBank.Load(ref _turnipHalf, "turnip_half.bin", "TurnipHalf"); } }
        internal static Mesh CarrotRoundA { get { return SerpentsHollowMeshBank.Load(ref _carrotRoundA, "carrot_round_a.bin", "CarrotRoundA"); } }
        internal static Mesh CarrotRoundB { get { return SerpentsHollowMeshBank.Load(ref _carrotRoundB, "carrot_round_b.bin", "CarrotRoundB"); } }
        internal static Mesh BfHerbs { get { return SerpentsHollowMeshBank.Load(ref _bfHerbs, "bf_herbs.bin", "BfHerbs"); } }
    }
}
