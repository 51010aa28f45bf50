/*
 * Places prop meshes under a parent and drops each one onto a height field, optionally searching
 * small X/Z tilts for the lowest-scoring rest. Place builds the GameObject, and ChooseSupports
 * picks what it may rest on: the board alone, or the board plus the already placed pieces that
 * RestsOn lists for its tag. Apply scores candidate rotations and writes the final transform, and
 * the settled mesh is then recorded in _placed and added to _all. Because a piece only sees pieces
 * placed before it, callers must follow WholeOrder and SliceOrder. Support answers height queries
 * by finding the highest triangle over an XZ point through a uniform grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Soft generic settle: rigid fit per mesh against baked supports, penalizing sky gaps.
    /// Stacks may rest on earlier stack pieces; bowl slices prefer the plains board and only
    /// stack when that is the only sane choice (e.g. slice_2 once slice_4 is placed).
    /// </summary>
    internal sealed class SerpentsHollowSettle
    {
        /// <summary>
        /// Keyed by tag; placing the same tag twice replaces the earlier entry, and dependents then
        /// see only the latest.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, Placed> _placed =
            new System.Collections.Generic.Dictionary<string, Placed>();

        /// <summary>
        /// Board only, used for non-stacking pieces and for the centre-height test in
        /// ChooseSupports.
        /// </summary>
        private readonly Support _board;
        /// <summary>
        /// Accumulates the board plus every placed mesh at its settled pose.
        /// </summary>
        private readonly Support _all;

        /// <summary>
        /// Static board-only surface shared by all instances; ScorePenalized compares the chosen
        /// supports against it.
        /// </summary>
        private static Support SharedBoard;

        /// <summary>
        /// If the board mesh fails to load, both supports stay empty, so every TryHeight fails and
        /// DropY falls back to DeckY.
        /// </summary>
        internal SerpentsHollowSettle()
        {
            EnsureBoard();
            Mesh board = SerpentsHollowMeshBank.PlainsBoardClean;
            _board = new Support();
            _all = new Support();
            if (board != null)
            {
                var id = Matrix4x4.identity;
                _board.AddMesh(board, id);
                _all.AddMesh(board, id);
            }
        }

        /// <summary>
        /// 'A' gives "roll_A" and '1' gives "slice_1", the keys StackTags and RestsOn use.
        /// </summary>
        internal static string WholeTag(char key) { return "roll_" + key; }
        internal static string SliceTag(char key) { return "slice_" + key; }

        /// <summary>
        /// Seating order: pieces that rest on others come after the pieces they rest on.
        /// </summary>
        internal static readonly string[] WholeOrder =
            { "roll_A", "roll_C", "roll_D", "roll_E", "roll_F", "roll_B" };
        /// <summary>
        /// Each piece follows everything RestsOn lists for it. In WholeOrder roll_F and roll_B
        /// follow roll_A and roll_E follows roll_D. Here slice_2 follows slice_4, slice_6 follows
        /// slice_1 and slice_3, and slice_5 follows slice_1, slice_2 and slice_4.
        /// </summary>
        internal static readonly string[] SliceOrder =
            { "slice_1", "slice_3", "slice_4", "slice_2", "slice_6", "slice_5" };

        internal GameObject Place(
            Mesh mesh,
            Material mat,
            Transform parent,
            SerpentsHollowLayout.Pose pose,
            string name,
            string tag,
            bool allowTilt)
        {
            // A null mesh returns null before anything is created or recorded.
            if (mesh == null) return null;
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // Y starts at zero and Apply replaces it with the drop height; Pose.Pos.y is not used.
            go.transform.localPosition = new Vector3(pose.Pos.x, 0f, pose.Pos.z);
            go.transform.localRotation = Quaternion.Euler(pose.Euler);
            go.transform.localScale = Vector3.one * pose.Scale;
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = mat;

            Support use;
            bool tilt;
            bool preferBoard;
            ChooseSupports(tag, pose.Pos.x, pose.Pos.z, allowTilt, out use, out tilt, out preferBoard);

            Apply(go, mesh, pose, use, tilt, preferBoard);
            // The matrix is rebuilt from the settled transform, in the same parent-local space as
            // the board at identity. Later pieces that rest on this one therefore sample it where
            // it actually ended up.
            var lw = Matrix4x4.TRS(go.transform.localPosition, go.transform.localRotation, go.transform.localScale);
            _all.AddMesh(mesh, lw);
            _placed[tag] = new Placed { Mesh = mesh, Local = lw, Tag = tag };
            return go;
        }

        // Pieces that may come to rest on an earlier piece (not the plains board).
        private static readonly System.Collections.Generic.HashSet<string> StackTags = new System.Collections.Generic.HashSet<string>(System.StringComparer.Ordinal)
        {
            "lid", "roll_F", "roll_B", "roll_E", "slice_5", "slice_6", "slice_2"
        };

        /// <summary>
        /// Tags a stacking piece may rest on; a dependency not yet placed is skipped without error.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string[]> RestsOn =
            new System.Collections.Generic.Dictionary<string, string[]>(System.StringComparer.Ordinal)
        {
            { "lid", new[] { "empty_bowl" } },
            { "roll_F", new[] { "roll_A" } },
            { "roll_B", new[] { "roll_A", "roll_F" } },
            { "roll_E", new[] { "roll_D" } },
            { "slice_2", new[] { "slice_4" } },
            { "slice_6", new[] { "slice_1", "slice_3" } },
            { "slice_5", new[] { "slice_1", "slice_2", "slice_4" } }
        };

        /// <summary>
        /// Pieces outside StackTags, and slice_2 before slice_4 exists, get the board alone, no
        /// tilt and plain scoring, whatever allowTilt says.
        /// </summary>
        private void ChooseSupports(string tag, float x, float z, bool allowTilt,
            out Support use, out bool tilt, out bool preferBoard)
        {
            bool canStack = StackTags.Contains(tag);
            // slice_2 only stacks once slice_4 is actually placed.
            if (string.Equals(tag, "slice_2", StringComparison.Ordinal))
            {
                if (!_placed.ContainsKey("slice_4")) canStack = false;
            }
            if (!canStack)
            {
                use = _board;
                tilt = false;
                preferBoard = false;
                return;
            }

            // A fresh support holds the board plus this tag's placed dependencies only, so the
            // piece cannot rest on unrelated neighbours.
            var stack = new Support();
            stack.AddMesh(SerpentsHollowMeshBank.PlainsBoardClean, Matrix4x4.identity);
            string[] deps;
            float boardHere;
            float stackHere;
            if (RestsOn.TryGetValue(tag, out deps))
                for (int i = 0; i < deps.Length; i++)
                {
                    Placed p;
                    if (_placed.TryGetValue(deps[i], out p))
                        stack.AddMesh(p.Mesh, p.Local);
                }

            // Heights are sampled only at the pose centre, so a pile that is high elsewhere under
            // the mesh does not count here.
            bool haveBoard = _board.TryHeight(x, z, out boardHere);
            bool haveStack = stack.TryHeight(x, z, out stackHere);

            // Prefer stacking only when the pile actually raises the support;
            // otherwise stay on the board.
            bool wouldStack = haveBoard && haveStack && stackHere > boardHere + MinStackLift;

            // Example: a board at 0.111 and a pile at 0.140 at the centre give 0.140 > 0.131, so
            // the piece is scored purely against the pile, while a pile at 0.120 keeps preferBoard
            // true. Even then the pile stays the support, and ScorePenalized only charges for
            // height gained over the board. If the board is missing, haveBoard is false and
            // preferBoard is always true.
            use = stack;
            tilt = allowTilt;
            preferBoard = !wouldStack;
        }

        /// <summary>
        /// Minimum rise of the pile over the board at the centre before the piece counts as
        /// stacked.
        /// </summary>
        private const float MinStackLift = 0.02f;

        private static void Apply(
            GameObject go,
            Mesh mesh,
            SerpentsHollowLayout.Pose pose,
            Support supports,
            bool tilt,
            bool preferBoard)
        {
            // A mesh with no vertices keeps the zero-height transform Place gave it.
            var verts = mesh.vertices;
            if (verts == null || verts.Length == 0) return;
            float x = pose.Pos.x;
            float z = pose.Pos.z;
            float scale = pose.Scale;
            Vector3 baseEuler = pose.Euler;

            // BoardOf ignores its argument and returns the shared board-only support.
            Support board = preferBoard ? BoardOf(supports) : null;
            Vector3 bestEuler = baseEuler;
            float best;
            float bestDy;
            int bestN;

            // The starting score uses the pose's own rotation, which may lie outside the tilt cap;
            // only search candidates are bounded.
            if (preferBoard)
                ScorePenalized(verts, bestEuler, scale, x, z, supports, board, out best, out bestDy, out bestN);
            else
                Score(verts, bestEuler, scale, x, z, supports, out best, out bestDy, out bestN);

            if (tilt)
            {
                // Tilt limit in degrees for X and Z; yaw (Y) is kept from the pose throughout.
                float cap = preferBoard ? 30f : 18f;
                if (preferBoard)
                {
                    // Coarse 2D pick over tilt angles.
                    var coarse = new[] { -24f, -16f, -8f, 0f, 8f, 16f, 24f };
                    // The coarse grid tries 7 × 7 = 49 X/Z pairs from -24° to 24° in 8° steps.
                    for (int i = 0; i < coarse.Length; i++)
                        for (int j = 0; j < coarse.Length; j++)
                        {
                            var e = new Vector3(coarse[i], baseEuler.y, coarse[j]);
                            float s2, d2;
                            int n2;
                            ScorePenalized(verts, e, scale, x, z, supports, board, out s2, out d2, out n2);
                            if (s2 < best - 1e-6f) { best = s2; bestDy = d2; bestN = n2; bestEuler = e; }
                        }
                }
                else
                {
                    // Without board preference the search seeds from the untilted pose only.
                    var first = new Vector3(0f, baseEuler.y, 0f);
                    float sf, df;
                    int nf;
                    Score(verts, first, scale, x, z, supports, out sf, out df, out nf);
                    if (sf < best - 1e-6f) { best = sf; bestDy = df; bestN = nf; bestEuler = first; }
                }

                // Each step size tests, once, the eight neighbours of the best rotation found
                // before that step began, then moves to the next smaller size. For example, with
                // cap 18 and best X at 16, the step-4 neighbour at 20 is skipped.
                foreach (var step in preferBoard ? new[] { 8f, 4f, 2f, 1f, 0.5f } : new[] { 4f, 2f, 1f, 0.5f })
                {
                    var center = bestEuler;
                    for (int i = -1; i <= 1; i++)
                        for (int j = -1; j <= 1; j++)
                        {
                            if (i == 0 && j == 0) continue;
                            float px = center.x + i * step;
                            float pz = center.z + j * step;
                            if (Mathf.Abs(px) > cap || Mathf.Abs(pz) > cap) continue;
                            var e = new Vector3(px, baseEuler.y, pz);
                            float sc, dc;
                            int n;
                            if (preferBoard)
                                ScorePenalized(verts, e, scale, x, z, supports, board, out sc, out dc, out n);
                            else
                                Score(verts, e, scale, x, z, supports, out sc, out dc, out n);
                            // A candidate must beat the best by more than 1e-6, so ties keep the
                            // earlier candidate.
                            if (sc < best - 1e-6f)
                            {
                                best = sc;
                                bestDy = dc;
                                bestN = n;
                                bestEuler = e;
                            }
                        }
                }
            }

            go.transform.localRotation = Quaternion.Euler(bestEuler);
            // bestDy comes from the winning candidate's own drop, so height and rotation stay
            // matched.
            go.transform.localPosition = new Vector3(x, bestDy, z);
            go.transform.localScale = Vector3.one * scale;
        }

        /// <summary>
        /// Built once; if the board mesh was null at that moment, SharedBoard stays empty and is
        /// not rebuilt.
        /// </summary>
        internal static void EnsureBoard()
        {
            if (SharedBoard != null) return;
            SharedBoard = new Support();
            Mesh board = SerpentsHollowMeshBank.PlainsBoardClean;
            if (board != null) SharedBoard.AddMesh(board, Matrix4x4.identity);
        }

        /// <summary>
        /// Returns this so construction can be chained; the constructor already calls EnsureBoard.
        /// </summary>
        internal SerpentsHollowSettle Init()
        {
            EnsureBoard();
            return this;
        }

        private static Support BoardOf(Support unused)
        {
            EnsureBoard();
            return SharedBoard;
        }

        private static void ScorePenalized(
            Vector3[] local,
            Vector3 euler,
            float scale,
            float x,
            float z,
            Support supports,
            Support board,
            out float score,
            out float dy,
            out int n)
        {
            Score(local, euler, scale, x, z, supports, out score, out dy, out n);
            float bs, bd;
            int bn;
            Score(local, euler, scale, x, z, board, out bs, out bd, out bn);
            // Adds 2.5 per unit that the drop over the supports exceeds the drop over the board
            // alone; e.g. dy 0.15 against 0.11 adds 0.1. Rising onto a pile is charged, while
            // sitting at board height costs nothing extra.
            score = score + 2.5f * Mathf.Max(0f, dy - bd);
        }

        private static float DropY(
            Vector3[] local,
            Vector3 euler,
            float scale,
            float x,
            float z,
            Support supports)
        {
            // Vertices are transformed at Y 0. The result is the largest rise any supported vertex
            // needs to reach its surface, so every supported vertex ends at or above its surface,
            // then lowered by Sink.
            var m = Matrix4x4.TRS(new Vector3(x, 0f, z), Quaternion.Euler(euler), Vector3.one * scale);
            float maxRise = float.NegativeInfinity;
            bool any = false;
            float minWy = float.PositiveInfinity;
            for (int i = 0; i < local.Length; i++)
            {
                Vector3 w = m.MultiplyPoint3x4(local[i]);
                if (w.y < minWy) minWy = w.y;
                float y;
                if (supports != null && supports.TryHeight(w.x, w.z, out y))
                {
                    float dy = y - w.y;
                    // Example: vertices at -0.02 and 0.01 over surfaces at 0.111 need rises 0.131
                    // and 0.101, so the result is 0.131 - 0.0004 = 0.1306.
                    if (!any || dy > maxRise)
                    {
                        maxRise = dy;
                        any = true;
                    }
                }
            }
            // With no vertex over any support, the lowest vertex is put at DeckY, still minus
            // Sink.
            if (!any) maxRise = SerpentsHollowLayout.DeckY - minWy;
            return maxRise - Sink;
        }

        /// <summary>
        /// A null collection counts as absent and gives false.
        /// </summary>
        internal static bool IsStackedSlice2(System.Collections.Generic.ICollection<string> presentTags)
        {
            // Only stack-biased when slice_4 is part of this layout; else floor-first.
            return presentTags != null && presentTags.Contains("slice_4");
        }

        private static void Score(
            Vector3[] local,
            Vector3 euler,
            float scale,
            float x,
            float z,
            Support supports,
            out float score,
            out float dy,
            out int nContact)
        {
            // Scores a rotation after dropping it; lower is better.
            dy = DropY(local, euler, scale, x, z, supports);
            var m = Matrix4x4.TRS(new Vector3(x, dy, z), Quaternion.Euler(euler), Vector3.one * scale);
            var ds = new List<float>(local.Length);
            nContact = 0;
            Vector3 cw = Vector3.zero;
            for (int i = 0; i < local.Length; i++)
            {
                Vector3 w = m.MultiplyPoint3x4(local[i]);
                cw += w;
                float y;
                if (supports != null && supports.TryHeight(w.x, w.z, out y))
                {
                    // d is the vertex's height above its support, at least -Sink after DropY. A
                    // vertex within ContactEps of either -Sink or 0 counts as touching.
                    float d = w.y - y;
                    ds.Add(d);
                    if (Mathf.Abs(d + Sink) <= ContactEps || Mathf.Abs(d) <= ContactEps)
                        nContact++;
                }
            }
            // No vertex over any support scores 99, far above ordinary results, so such rotations
            // lose to supported ones.
            if (ds.Count == 0)
            {
                score = 99f;
                return;
            }
            ds.Sort();
            // Averages the positive part of the lowest k gaps, with k = max(8, count/3) capped at
            // count: 30 supported vertices give k = 10, and 5 give k = 5.
            int k = Math.Max(8, ds.Count / 3);
            if (k > ds.Count) k = ds.Count;
            float lowGapMean = 0f;
            for (int i = 0; i < k; i++)
                lowGapMean += Mathf.Max(0f, ds[i]);
            lowGapMean /= k;
            // Mean height covers all vertices, supported or not, and pulls the score toward
            // low-sitting rotations.
            float ymean = cw.y / local.Length;
            float contactPenalty = nContact < 3 ? 0.06f : nContact < 5 ? 0.02f : 0f;
            // Score = mean Y + 6 × low-gap mean, plus 0.06 below three contacts or 0.02 below
            // five, minus 0.003 per contact up to 40 (at most 0.12).
            score = ymean + 6f * lowGapMean + contactPenalty - 0.003f * Mathf.Min(nContact, 40);
        }

        internal const float ContactEps = 0.0015f;
        /// <summary>
        /// Depth each drop sinks the mesh into its support, matched by the -Sink contact test in
        /// Score.
        /// </summary>
        internal const float Sink = 0.0004f;

        /// <summary>
        /// Grid cells are 0.025 wide, starting at X -1.5 and Z -1.05, and the 102 × 84 cells reach
        /// X 1.05 and Z 1.05. Queries outside get no height. Triangles reaching outside are clamped
        /// into edge cells, where TriY still rejects points they do not cover.
        /// </summary>
        internal sealed class Support
        {
            private const float Cell = 0.025f;
            private const float X0 = -1.5f;
            private const float Z0 = -1.05f;
            private const int Nx = 102;
            private const int Nz = 84;
            /// <summary>
            /// Triangle corners in three parallel lists; one index into them identifies a triangle.
            /// </summary>
            private readonly List<Vector3> _a = new List<Vector3>();
            private readonly List<Vector3> _b = new List<Vector3>();
            private readonly List<Vector3> _c = new List<Vector3>();
            /// <summary>
            /// Each cell lists the triangles whose XZ bounding box touches it; a cell's list is
            /// created on first use.
            /// </summary>
            private readonly List<int>[] _cells = new List<int>[Nx * Nz];

            internal void AddMesh(Mesh mesh, Matrix4x4 local)
            {
                if (mesh == null) return;
                var verts = mesh.vertices;
                var tris = mesh.triangles;
                if (verts == null || tris == null) return;
                for (int t = 0; t + 2 < tris.Length; t += 3)
                {
                    Vector3 pa = local.MultiplyPoint3x4(verts[tris[t]]);
                    Vector3 pb = local.MultiplyPoint3x4(verts[tris[t + 1]]);
                    Vector3 pc = local.MultiplyPoint3x4(verts[tris[t + 2]]);
                    // dz is twice the signed XZ area; near zero means a vertical or degenerate
                    // triangle, which has no single height over a point and is skipped.
                    float dz = (pb.x - pa.x) * (pc.z - pa.z) - (pc.x - pa.x) * (pb.z - pa.z);
                    if (Mathf.Abs(dz) < 1e-10f) continue;
                    int idx = _a.Count;
                    _a.Add(pa);
                    _b.Add(pb);
                    _c.Add(pc);
                    float minX = Mathf.Min(pa.x, Mathf.Min(pb.x, pc.x)) - 1e-6f;
                    float maxX = Mathf.Max(pa.x, Mathf.Max(pb.x, pc.x)) + 1e-6f;
                    float minZ = Mathf.Min(pa.z, Mathf.Min(pb.z, pc.z)) - 1e-6f;
                    float maxZ = Mathf.Max(pa.z, Mathf.Max(pb.z, pc.z)) + 1e-6f;
                    // Example: a triangle spanning X 0.01 to 0.06 gives floor(1.509999/0.025) = 60
                    // and floor(1.560001/0.025) = 62, so it is listed in columns 60 to 62.
                    int ix0 = Mathf.Clamp(Mathf.FloorToInt((minX - X0) / Cell), 0, Nx - 1);
                    int ix1 = Mathf.Clamp(Mathf.FloorToInt((maxX - X0) / Cell), 0, Nx - 1);
                    int iz0 = Mathf.Clamp(Mathf.FloorToInt((minZ - Z0) / Cell), 0, Nz - 1);
                    int iz1 = Mathf.Clamp(Mathf.FloorToInt((maxZ - Z0) / Cell), 0, Nz - 1);
                    for (int iz = iz0; iz <= iz1; iz++)
                    {
                        int row = iz * Nx;
                        for (int ix = ix0; ix <= ix1; ix++)
                        {
                            int ci = row + ix;
                            if (_cells[ci] == null) _cells[ci] = new List<int>(4);
                            _cells[ci].Add(idx);
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the highest surface among triangles covering the point, so over stacked
            /// pieces the top one wins. Example: x 0.01, z 0.01 falls in column 60, row 42, cell 42
            /// × 102 + 60 = 4344.
            /// </summary>
            internal bool TryHeight(float x, float z, out float y)
            {
                int ix = Mathf.FloorToInt((x - X0) / Cell);
                int iz = Mathf.FloorToInt((z - Z0) / Cell);
                y = 0f;
                if (ix < 0 || iz < 0 || ix >= Nx || iz >= Nz) return false;
                var list = _cells[iz * Nx + ix];
                if (list == null || list.Count == 0) return false;
                bool any = false;
                float best = 0f;
                for (int i = 0; i < list.Count; i++)
                {
                    int j = list[i];
                    float ty;
                    if (TriY(_a[j], _b[j], _c[j], x, z, out ty))
                    {
                        if (!any || ty > best)
                        {
                            best = ty;
                            any = true;
                        }
                    }
                }
                if (!any) return false;
                y = best;
                return true;
            }

            private static bool TriY(Vector3 pa, Vector3 pb, Vector3 pc, float x, float z, out float y)
            {
                float ax = pc.x - pa.x, az = pc.z - pa.z;
                float bx = pb.x - pa.x, bz = pb.z - pa.z;
                float cx = x - pa.x, cz = z - pa.z;
                float det = ax * bz - bx * az;
                y = 0f;
                if (Mathf.Abs(det) < 1e-12f) return false;
                // Solves the XZ offset as u·(pc−pa) + v·(pb−pa) by Cramer's rule. The point counts
                // as inside when u, v ≥ 0 and u + v ≤ 1, with 1e-5 slack so points on shared edges
                // are not lost between triangles.
                float u = (cx * bz - bx * cz) / det;
                float v = (ax * cz - cx * az) / det;
                const float eps = 1e-5f;
                if (u >= -eps && v >= -eps && u + v <= 1f + eps)
                {
                    // Height uses the same weights: u toward pc, v toward pb.
                    y = pa.y + u * (pc.y - pa.y) + v * (pb.y - pa.y);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A settled piece's mesh and parent-local matrix, kept for dependents that rest on it.
        /// </summary>
        private struct Placed
        {
            internal Mesh Mesh;
            internal Matrix4x4 Local;
            internal string Tag;
        }
    }
}
