// Stand-in for the mod library's (Jotunn's) custom piece: a renamed copy of one of the game's piece
// prefabs with the config's name, description and icon on its Piece, its piece table, category
// and requirements.
using Jotunn.Configs;
using Jotunn.Extensions;
using Jotunn.Managers;
using UnityEngine;

namespace Jotunn.Entities
{
    public class CustomPiece
    {
        public GameObject PiecePrefab { get; }
        public Piece Piece { get; }
        public string PieceTable { get; }
        public string Category { get; }
        public RequirementConfig[] Requirements { get; }

        public CustomPiece(string name, string basePrefabName, PieceConfig pieceConfig)
        {
            PieceTable = pieceConfig.PieceTable;
            Category = pieceConfig.Category;
            Requirements = pieceConfig.Requirements;
            PiecePrefab = PrefabManager.Instance.CloneBase(name, basePrefabName);
            if (PiecePrefab == null) return;
            Piece = PiecePrefab.GetOrAddComponent<Piece>();
            if (pieceConfig.Name != null) Piece.m_name = pieceConfig.Name;
            if (pieceConfig.Description != null) Piece.m_description = pieceConfig.Description;
            if (pieceConfig.Icon != null) Piece.m_icon = pieceConfig.Icon;
            Piece.m_allowedInDungeons = pieceConfig.AllowedInDungeons;
        }
    }
}
