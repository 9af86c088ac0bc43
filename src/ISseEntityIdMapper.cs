/*
 * Maps between sync ids, entity keys and entities in both directions, and stamps a sync id onto an
 * entity before the entity is stored.
 */
namespace SimpleSharingExtensions
{
    public interface ISseEntityIdMapper<TKey, TEntity>
    {
        string GetSseIdFromEntity(TEntity entity);
        string GetSseIdFromEntityKey(TKey entityKey);
        TKey GetEntityKeyFromSseId(string sseId);
        TKey GetEntityKeyFromEntity(TEntity entity);

        void SetSseIdOnEntity(string sseId, TEntity entity);
    }
}
