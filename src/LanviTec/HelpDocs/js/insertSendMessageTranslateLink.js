/* Adds a "Translate" link beside each incoming message of the open chat; a click posts its text to the program. */
(function () {
  function add() {
    var l = document.querySelectorAll('#main .message-in');
    for (var i = 0; i < l.length; i++) (function (m) {
      if (m.querySelector('.translateMsg')) return;
      var s = (m.querySelector('.text') || m).textContent, a = document.createElement('a');
      a.className = 'translateMsg';
      a.textContent = 'Translate';
      a.addEventListener('click', function () { chrome.webview.postMessage({ type: 'translateClicked', message: s }); });
      m.appendChild(a);
    })(l[i]);
  }
  add();
  if (window.WPP) { WPP.on('chat.active_chat', add); WPP.on('chat.new_message', add); }
})();
