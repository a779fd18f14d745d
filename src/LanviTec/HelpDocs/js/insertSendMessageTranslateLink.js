/* Adds a "Translate" link beside each incoming message of the open chat; a click posts its text to the program. */
(function () {
  function add() {
    var messages = document.querySelectorAll('#main .message-in');
    for (var i = 0; i < messages.length; i++) (function (message) {
      if (message.querySelector('.translateMsg')) return;
      var text = (message.querySelector('.text') || message).textContent, link = document.createElement('a');
      link.className = 'translateMsg';
      link.textContent = 'Translate';
      link.addEventListener('click', function () { chrome.webview.postMessage({ type: 'translateClicked', message: text }); });
      message.appendChild(link);
    })(messages[i]);
  }
  add();
  if (window.WPP) { WPP.on('chat.active_chat', add); WPP.on('chat.new_message', add); }
})();
