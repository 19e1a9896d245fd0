/*
 * Effect that looks up one map stage through MapFacade by its stage id and sets that stage's grade
 * to a stored value.
 */
using Game.Facades;

namespace Game.Api.Effects
{
    public class SetGrade : Effect
    {
        private string _stageId;
        private int _value;

        public SetGrade(string stageId, int value)
        {
            _stageId = stageId;
            _value = value;
        }

        protected override void ApplyOnce()
        {
            AbstractFacade<MapFacade>.Instance.GetStage(_stageId).SetGrade(_value);
        }
    }
}
