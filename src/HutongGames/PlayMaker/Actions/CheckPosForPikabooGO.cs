using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Этот класс проверяет две позиций но не удваивая код, путем создания метода
    /// </summary>
	[ActionCategory("Monster_Vector3")]
	public class CheckPosForPikabooGO: FsmStateAction
	{
		//позиция которую проверяем
        public FsmVector3 posToTest;
		//Два типа тестов которые будут проверяться на вхождение
        public FsmGameObject Parent1;
        public FsmGameObject Parent2;
		//Растояние между объектами при котором пикабу будет подбирать на это место обьект
        public FsmFloat distance;
		//Результат работы. True - можно ставить на это место новый элемент, false - нет
        public FsmBool storeValue;

		//Позиция тестового
        Vector3 thisPos;
		//Позиция другого
        Vector3 otherPos;
		//Булевы флаг которай тригерит
        bool good = true;

		//При заходе
		public override void OnEnter()
        {
			//Начинаем с true
            storeValue.Value = true;
			//Флаг приобретает тру
            good = true;
			//Получаем два тестовых активных элемента на сцене
			GameObject Container1 = Parent1.Value;
			GameObject Container2 = Parent2.Value;
			//Количество детей объектов Container
            int count1 = Container1.transform.childCount;
            int count2 = Container2.transform.childCount;

			//Если первый обьект не пустой, то идем по всем его чайлдренам
            if(count1 > 0)
            {
				// Any child closer than distance clears the flag. Both containers must be set,
				// because their transforms are read unconditionally.
				for(int i = 0; i < count1; i++)
                {
					//Вызываем метод
					if(CheckDistance(posToTest.Value - Container1.transform.GetChild(i).position))
						good = false;
                 }
            }

			//Тоже самое выполняем и для второго 
            if(count2 > 0)
            {
                for(int i = 0; i < count2; i++)
                {
					//Вызываем метод
                       	if(CheckDistance(posToTest.Value - Container2.transform.GetChild(i).position))
						good = false;
                }
            }
			//Устанавливаем результат
			storeValue.Value = good;
			// storeValue is true only when no child of either container lies within distance;
			// empty containers give true.
			Finish ();
        }

		/// <summary>
		/// метод, проверяющий слишком ли близко стоит элемент: если ближе чем distance, 
		/// то возвращает true, иначе false.
		/// </summary>
		/// <returns><c>true</c>, if distance was checked, <c>false</c> otherwise.</returns>
		/// <param name="offset">Offset.</param>
        public bool CheckDistance(Vector3 offset)
		{
			//Вычисляем по формуле расстояния оно меньше минимально заданного растояния или нет
            float planarDistance = Mathf.Sqrt(offset.x * offset.x + offset.y * offset.y);
            // Only x and y count, so objects at different depths still clash. The test is strict,
            // so exactly distance apart is allowed. Example: an offset of (3,4,z) is 5 away.
            return planarDistance < distance.Value;
        }
	}
}
