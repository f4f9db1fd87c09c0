namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Прогресс условия квеста: что требуется (id объекта условия, 0 если условие не про конкретный объект),
    /// сколько нужно и сколько уже есть.
    /// </summary>
    public class Requirement
    {
        public Requirement(int id, int count, int currentCount)
        {
            Id = id;
            Count = count;
            CurrentCount = currentCount;
        }

        public int Id { get; private set; }

        public int Count { get; private set; }

        public int CurrentCount { get; private set; }
    }
}
