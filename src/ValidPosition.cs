/// <summary>
/// One cell of the level: the entity standing on it and whether it is a valid move target.
/// </summary>
public class ValidPosition
{
    private Entity entity;
    private bool isValidMovePosition;

    public ValidPosition(Grid<ValidPosition> grid, int x, int y)
    {
        isValidMovePosition = false;
    }

    public Entity GetEntity()
    {
        return entity;
    }

    public void SetEntity(Entity entity)
    {
        this.entity = entity;
    }

    public void RemoveEntity()
    {
        entity = null;
    }

    public bool GetIsValidMovePosition()
    {
        return isValidMovePosition;
    }

    public void SetIsValidMovePosition(bool isValidMovePosition)
    {
        this.isValidMovePosition = isValidMovePosition;
    }
}
