using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Класс, двигающий шарики из хендерса 
	/// </summary>
	[ActionCategory("Monster_Transform")]
	public class Bubbles_FlyingBubble : FsmStateAction
    {
        //Искомый объект для того, чтоыб двигать
        public FsmOwnerDefault owner;
        //Скорорсть по x
        public FsmFloat xspd;
		//Скорость по y
        public FsmFloat yspd;
		//Проделы синусойды, по которой двигается объекты
		public FsmFloat xa;
        public FsmFloat ya;
		//Выбор периодичности синуса
        public FsmFloat xt;
        /// <summary>
        /// Time is divided by xt and yt, so one full sway takes 2π*xt seconds. They must not be
        /// zero.
        /// </summary>
        public FsmFloat yt;

        /// <summary>
        /// объект владелец
        /// </summary>
        private GameObject go;
        /// <summary>
        /// стартовая позиция шарика
        /// </summary>
        private Vector3 pos;
		/// <summary>
		/// Смещение на которое сдвигается обьект
		/// </summary>
		private Vector3 dPos;
		/// <summary>
		/// Время, за которое обьект уже прошел
		/// </summary>
        private float t;
		/// <summary>
		/// Новая позиция на основании синусойды
		/// </summary>
        private Vector3 sinPos = Vector3.zero;

		//При входе сразу же копируем позицию
        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(owner);
			//получиние начальной позиции
            pos = go.transform.position;
        }

		//Каждый ап$дейт меняем позицию
		public override void OnUpdate()
        {
			//Текущая позиция
            pos = go.transform.position;
			//Время, прошедшее с последнего апдейна
           	float dTime = Time.deltaTime;
			//Сложение с предыдущим временеи
            t += dTime;
			//Вычисление новой позиции
            pos -= sinPos;
			//Скорость * время = пройденный путь за этот апдейт
            dPos = new Vector3(xspd.Value * dTime, yspd.Value * dTime, 0);
			//Создается синусоида, через косинус и синус
            sinPos = new Vector3(Mathf.Sin(t / xt.Value) * xa.Value, Mathf.Cos(t / yt.Value) * ya.Value, 0);
			//Сложение
            pos += dPos + sinPos;
            // Last frame's sine offset was subtracted before the new one is added. Only the linear
            // drift accumulates, so the sway stays within ±xa and ±ya around it. Moves made by
            // others in between are kept, because pos is reread each frame.
            go.transform.position = pos;
        }

    }
}
