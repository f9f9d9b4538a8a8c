/*
 * Categories of assets to load: entities, UI, pools and textures.
 */
namespace App.Scripts.Custom._3_Loading {
    public enum AssetType {
        Entity,
        UI,
        Pool,
        Texture,
    }
}
