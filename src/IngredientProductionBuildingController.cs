/*
 * Abstract base for production buildings that report themselves as factories; it reads the shared
 * state and profile as ingredient-specific types, announces activation on the event bus and
 * reports every instant collect as a skip.
 */
using Cheftown2;

public abstract class IngredientProductionBuildingController : ProductionBuildingController
{
    protected IngredientProductionBuildingController()
    {
    }

    public override ProductionBuildingType GetProductionBuildingType()
    {
        return ProductionBuildingType.Factory;
    }

    public new IngredientProductionBuildingState State
    {
        // The cast throws if the stored state is not an IngredientProductionBuildingState.
        get => (IngredientProductionBuildingState)state;
        set => base.State = value;
    }

    public new ApplianceProfile Profile => (ApplianceProfile)state.Profile;

    public void ActivateBuilding()
    {
        // The event goes out before IsOpen is set, so subscribers still see the building closed.
        EventManager.EventBus.Publish(new BuildingActivated(State.Uid));
        IsOpen = true;
    }

    protected override void InstantCollect(ProductController product, int index, int price, double timeLeft)
    {
        base.InstantCollect(product, index, price, timeLeft);
        EventManager.EventBus.Publish(new CollectableSkipped(product.Profile.ProfileId, null, 1, State.Uid));
    }
}
